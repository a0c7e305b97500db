/*
 * Describes one content version as six JSON-mapped fields and folds them into a single dotted
 * Version string. ToString lists the six fields and then that combined string.
 */
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADContentVersion
    {
        [JsonProperty(PropertyName = "cadversion")]
        public string CADVersion { get; set; }

        [JsonProperty(PropertyName = "etimclassversion")]
        public int EtimClassVersion { get; set; }

        [JsonProperty(PropertyName = "modelclassversion")]
        public int ModelClassVersion { get; set; }

        [JsonProperty(PropertyName = "languagecode")]
        public string LanguageCode { get; set; }

        [JsonProperty(PropertyName = "major")]
        public int MajorVersion { get; set; }

        [JsonProperty(PropertyName = "minor")]
        public int MinorVersion { get; set; }

        /// <summary>
        /// Rebuilt on every read, in the order language, ETIM class, model class, CAD, major,
        /// minor. For NL, 7, 2, "A", 1, 0 it gives "NL.7.2.A.1.0". A null string part becomes
        /// empty, so a null LanguageCode gives ".7.2.A.1.0". It has no setter, so it cannot be
        /// filled from JSON.
        /// </summary>
        public string Version => $"{LanguageCode}.{EtimClassVersion}.{ModelClassVersion}.{CADVersion}.{MajorVersion}.{MinorVersion}";

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CADVersion), CADVersion)
                .AppendProperty(nameof(EtimClassVersion), EtimClassVersion)
                .AppendProperty(nameof(ModelClassVersion), ModelClassVersion)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(MajorVersion), MajorVersion)
                .AppendProperty(nameof(MinorVersion), MinorVersion)
                .AppendProperty(nameof(Version), Version)
                .ToString();
        }
    }
}
