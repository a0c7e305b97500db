/*
 * Holds an ETIM class code and a model code, each with a version string that already defaults to
 * "1", while the two codes themselves start null.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class ETIM
    {
        public string ClassCode { get; set; }

        public string ClassCodeVersion { get; set; } = "1";

        public string ModelCode { get; set; }

        public string ModelCodeVersion { get; set; } = "1";

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(ClassCode), ClassCode)
                .AppendProperty(nameof(ClassCodeVersion), ClassCodeVersion)
                .AppendProperty(nameof(ModelCode), ModelCode)
                .AppendProperty(nameof(ModelCodeVersion), ModelCodeVersion)
                .ToString();
        }
    }
}
