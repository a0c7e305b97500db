/*
 * Holds a CAD-side version and an online version with a status. Status defaults to OK, the first
 * member, so a fresh result reads OK before either version is filled in.
 */
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class ValidationETIMClassResult
    {
        public ValidationETIMClassStatus Status { get; set; }

        public int VersionCAD { get; set; }

        public int VersionOnline { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Status), Status)
                .AppendProperty(nameof(VersionCAD), VersionCAD)
                .AppendProperty(nameof(VersionOnline), VersionOnline)
                .ToString();
        }
    }

    public enum ValidationETIMClassStatus
    {
        OK, DifferentVersion
    }
}
