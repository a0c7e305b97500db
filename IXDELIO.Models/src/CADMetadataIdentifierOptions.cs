/*
 * Holds language and version options with built-in defaults, so a new instance already has
 * language "NL", major version -1 and minor version 0.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADMetadataIdentifierOptions
    {
        public string LanguageCode { get; set; } = "NL";

        public int MajorVersion { get; set; } = -1;

        /// <summary>
        /// Has no initializer, so MinorVersion starts at int's default of 0, unlike MajorVersion.
        /// </summary>
        public int MinorVersion { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(MajorVersion), MajorVersion)
                .AppendProperty(nameof(MinorVersion), MinorVersion)
                .ToString();
        }
    }
}
