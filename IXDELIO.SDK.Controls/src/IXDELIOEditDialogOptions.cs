/*
 * Holds the application name that the edit dialog places in the interfaceName query parameter of
 * its URL.
 */
using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    internal class IXDELIOEditDialogOptions
    {
        public string ApplicationName { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            return (new ObjectStringBuilder()
                .AppendProperty(nameof(ApplicationName), ApplicationName)
                .ToString());
        }
    }
}
