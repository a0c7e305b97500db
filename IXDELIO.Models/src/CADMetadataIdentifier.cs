/*
 * Identifies metadata by a CADApplication plus an ETIM code set. Both start null, and ToString
 * relies on each nested type's own listing.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADMetadataIdentifier
    {
        public CADApplication Application { get; set; }

        public ETIM ETIM { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Application), Application)
                .AppendProperty(nameof(ETIM), ETIM)
                .ToString();
        }
    }
}
