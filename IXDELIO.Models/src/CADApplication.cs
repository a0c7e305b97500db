/*
 * Holds a CAD application's name and version as two settable strings, and ToString lists both
 * through the chained ObjectStringBuilder.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADApplication
    {
        public string Name { get; set; }

        public string Version { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Name), Name)
                .AppendProperty(nameof(Version), Version)
                .ToString();
        }
    }
}
