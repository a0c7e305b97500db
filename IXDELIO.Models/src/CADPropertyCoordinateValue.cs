/*
 * Holds an optional X, Y, Z point. ToString ties each entry to HasValue, so with X = 1.5, Y unset
 * and Z = 0 it lists X and Z, because 0 still counts as a value.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADPropertyCoordinateValue
    {
        public double? X { get; set; }

        public double? Y { get; set; }

        public double? Z { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendPropertyConditionally(nameof(X), X, X.HasValue)
                .AppendPropertyConditionally(nameof(Y), Y, Y.HasValue)
                .AppendPropertyConditionally(nameof(Z), Z, Z.HasValue)
                .ToString();
        }
    }
}
