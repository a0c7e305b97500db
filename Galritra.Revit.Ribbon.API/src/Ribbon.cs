namespace Galritra.Revit.Ribbon.API
{
    using Galritra.Logging;

    using System.Collections.Generic;

    /// <summary>
    /// Represents a ribbon in the Revit UI.
    /// </summary>
    public class Ribbon
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Ribbon"/> class.
        /// </summary>
        public Ribbon()
        {
            // Panels starts empty rather than null, so a ribbon without panels can still be looped
            // over safely. The public setter can still put null in its place.
            this.Panels = new List<Panel>();
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is main ribbon.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is main ribbon; otherwise, <c>false</c>.
        /// </value>
        public bool IsMainRibbon { get; set; }

        /// <summary>
        /// Gets or sets the panels.
        /// </summary>
        /// <value>
        /// The panels.
        /// </value>
        public IList<Panel> Panels { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only Name and Panels are written out; IsMainRibbon does not appear in the text. The
            // Panels list brings in each panel and its buttons, so the output holds the whole
            // ribbon tree.
            return new ObjectStringBuilder()
                .AppendProperty(nameof(this.Name), this.Name)
                .AppendProperty(nameof(this.Panels), this.Panels)
                .ToString();
        }
    }
}
