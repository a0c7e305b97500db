/*
 * Pairs a CADMetadataIdentifier, which names the application and ETIM codes, with
 * CADMetadataIdentifierOptions for language and version. Both start null, and ToString hands each
 * to its own listing.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADMetadataCriteria
    {
        public CADMetadataIdentifier Identifier { get; set; }

        public CADMetadataIdentifierOptions Options { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Identifier), Identifier)
                .AppendProperty(nameof(Options), Options)
                .ToString();
        }
    }
}
