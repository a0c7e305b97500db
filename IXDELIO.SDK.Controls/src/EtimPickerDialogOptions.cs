using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// A <see cref="EtimPickerDialogOptions" /> that contains all options related to the <see cref="EtimPickerDialog" />.
    /// </summary>
    internal class EtimPickerDialogOptions
    {
        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The text includes only the application name and is used in logging and diagnostic
            // output.
            return (new ObjectStringBuilder()
                .AppendProperty(nameof(ApplicationName), ApplicationName)
                .ToString());
        }
    }
}
