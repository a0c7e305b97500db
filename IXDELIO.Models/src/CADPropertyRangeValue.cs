/*
 * Holds an optional numeric range, and nothing checks that Min is at most Max. ToString lists only
 * the bounds that have a value, so Min = 2 with Max unset lists Min alone.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADPropertyRangeValue
    {
        public double? Min { get; set; }

        public double? Max { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendPropertyConditionally(nameof(Min), Min, Min.HasValue)
                .AppendPropertyConditionally(nameof(Max), Max, Max.HasValue)
                .ToString();
        }
    }
}
