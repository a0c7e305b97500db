/*
 * Carries a property value in whichever form applies: code, description, logical, numeric, range
 * or coordinate, each optional. Nothing enforces that only one form is set.
 */
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADPropertyValue
    {
        public string Code { get; set; }

        public string Description { get; set; }

        public bool? LogicalValue { get; set; }

        public double? NumericValue { get; set; }

        public CADPropertyRangeValue RangeValue { get; set; }

        public CADPropertyCoordinateValue CoordinateValue { get; set; }

        /// <summary>
        /// Strings count as absent when null or empty, and objects count as absent when null. So
        /// Code = "" with NumericValue = 0 lists only NumericValue, and a fresh instance lists
        /// nothing.
        /// </summary>
        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendPropertyConditionally(nameof(Code), Code, !string.IsNullOrEmpty(Code))
                .AppendPropertyConditionally(nameof(Description), Description, !string.IsNullOrEmpty(Description))
                .AppendPropertyConditionally(nameof(LogicalValue), LogicalValue, LogicalValue.HasValue)
                .AppendPropertyConditionally(nameof(NumericValue), NumericValue, NumericValue.HasValue)
                .AppendPropertyConditionally(nameof(RangeValue), RangeValue, RangeValue != null)
                .AppendPropertyConditionally(nameof(CoordinateValue), CoordinateValue, CoordinateValue != null)
                .ToString();
        }
    }
}
