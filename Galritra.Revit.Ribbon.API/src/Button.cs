namespace Galritra.Revit.Ribbon.API
{
    using Galritra.Logging;

    using System.Collections.Generic;

    /// <summary>
    /// Represents a button in the Revit ribbon.
    /// </summary>
    public class Button
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Button"/> class.
        /// </summary>
        public Button()
        {
            // Childs starts empty rather than null, so code can add to it or loop over it without
            // a null check. The setter can still replace it with null.
            this.Childs = new List<Button>();
        }

        /// <summary>
        /// Gets or sets the assembly path. 
        /// </summary>
        /// <value>
        /// The assembly path.
        /// </value>
        public string AssemblyPath { get; set; }

        /// <summary>
        /// Gets or sets the availability.
        /// </summary>
        /// <value>
        /// The availability.
        /// </value>
        public string Availability { get; set; }

        /// <summary>
        /// Gets or sets the childs.
        /// </summary>
        /// <value>
        /// The childs.
        /// </value>
        public IList<Button> Childs { get; set; }

        /// <summary>
        /// Gets or sets the name of the class.
        /// </summary>
        /// <value>
        /// The name of the class.
        /// </value>
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>
        /// The feature.
        /// </value>
        public string Feature { get; set; }

        /// <summary>
        /// Gets or sets the hide.
        /// </summary>
        /// <value>
        /// The hide.
        /// </value>
        public string Hide { get; set; }

        /// <summary>
        /// Gets or sets the icon large.
        /// </summary>
        /// <value>
        /// The icon large.
        /// </value>
        public byte[] IconLarge { get; set; }

        /// <summary>
        /// Gets or sets the icon small.
        /// </summary>
        /// <value>
        /// The icon small.
        /// </value>
        public byte[] IconSmall { get; set; }

        /// <summary>
        /// Determines whether this instance is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Determines whether this instance is small.
        /// </summary>
        public bool IsSmall { get; set; }

        /// <summary>
        /// Determines whether this instance is synchronized.
        /// </summary>
        public bool IsSynchronized { get; set; }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the long description.
        /// </summary>
        /// <value>
        /// The long description.
        /// </value>
        public string LongDescription { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Offline available.
        /// </summary>
        public bool OfflineAvailable { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        public string Params { get; set; }

        /// <summary>
        /// Text is visible.
        /// </summary>
        public bool ShowText { get; set; }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>
        /// The tooltip.
        /// </value>
        public string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets the image of the tool tip.
        /// </summary>
        public byte[] TooltipImage { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ButtonType Type { get; set; }

        /// <summary>
        /// Gets or sets the prompt text.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string PromptText { get; set; }

        /// <summary>
        /// Gets or sets the width of the button.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [image as button].
        /// </summary>
        public bool ImageAsButton { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // IconLarge, IconSmall, TooltipImage, PromptText, Width and ImageAsButton are not
            // written out, so image bytes never reach the text. Childs is passed as a whole list,
            // so how nested buttons appear depends on how ObjectStringBuilder formats a list.
            return new ObjectStringBuilder()
                .AppendProperty(nameof(this.AssemblyPath), this.AssemblyPath)
                .AppendProperty(nameof(this.Availability), this.Availability)
                .AppendProperty(nameof(this.Childs), this.Childs)
                .AppendProperty(nameof(this.ClassName), this.ClassName)
                .AppendProperty(nameof(this.Description), this.Description)
                .AppendProperty(nameof(this.Feature), this.Feature)
                .AppendProperty(nameof(this.Hide), this.Hide)
                .AppendProperty(nameof(this.IsEnabled), this.IsEnabled)
                .AppendProperty(nameof(this.IsSmall), this.IsSmall)
                .AppendProperty(nameof(this.IsSynchronized), this.IsSynchronized)
                .AppendProperty(nameof(this.IsVisible), this.IsVisible)
                .AppendProperty(nameof(this.LongDescription), this.LongDescription)
                .AppendProperty(nameof(this.Name), this.Name)
                .AppendProperty(nameof(this.OfflineAvailable), this.OfflineAvailable)
                .AppendProperty(nameof(this.Params), this.Params)
                .AppendProperty(nameof(this.ShowText), this.ShowText)
                .AppendProperty(nameof(this.Tooltip), this.Tooltip)
                .AppendProperty(nameof(this.Type), this.Type)
                .ToString();
        }
    }
}
