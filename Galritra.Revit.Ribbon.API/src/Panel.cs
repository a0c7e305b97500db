namespace Galritra.Revit.Ribbon.API
{
    using Galritra.Logging;

    using System.Collections.Generic;

    /// <summary>
    /// Represents a <see cref="Panel"/> in the <see cref="Ribbon"/>
    /// </summary>
    public class Panel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Panel"/> class.
        /// </summary>
        public Panel()
        {
            // Buttons starts empty rather than null, so an empty panel still has a usable list. A
            // caller can still set it to null through the public setter.
            this.Buttons = new List<Button>();
        }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        /// <value>
        /// The buttons.
        /// </value>
        public IList<Button> Buttons { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the hide.
        /// </summary>
        /// <value>
        /// The hide.
        /// </value>
        public string Hide { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
        
        /// <summary>
        /// Returns the string representation of the <see cref="Panel"/>.
        /// </summary>
        public override string ToString()
        {
            // The Buttons list goes into the text along with each button's own properties. A panel
            // with many buttons can therefore give a long log line.
            return new ObjectStringBuilder()
                .AppendProperty(nameof(this.Buttons), this.Buttons)
                .AppendProperty(nameof(this.DisplayName), this.DisplayName)
                .AppendProperty(nameof(this.Hide), this.Hide)
                .AppendProperty(nameof(this.Name), this.Name)
                .ToString();
        }
    }
}
