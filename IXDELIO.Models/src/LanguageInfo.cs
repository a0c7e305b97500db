/*
 * Pairs a base file name with a language code; CADObjectInfo keeps a list of these.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class LanguageInfo
    {
        public string BaseFilename { get; set; }
        
        public string LanguageCode { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(BaseFilename), BaseFilename)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .ToString();
        }
    }
}
