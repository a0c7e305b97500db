/*
 * Links a drawing code to a feature code, optionally through a formula, and uses an enum to name
 * which kind of value the mapping uses.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADPropertyMapping
    {
        public string DrawingCode { get; set; }

        public string FeatureCode { get; set; }

        public string Formula { get; set; }

        public CADPropertyMappingValue Value { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(DrawingCode), DrawingCode)
                .AppendProperty(nameof(FeatureCode), FeatureCode)
                .AppendProperty(nameof(Formula), Formula)
                .AppendProperty(nameof(Value), Value)
                .ToString();
        }
    }

    /// <summary>
    /// An unset Value defaults to ValueCode, the first member. NumericValue and LogicalValue share
    /// names with CADPropertyValue properties.
    /// </summary>
    public enum CADPropertyMappingValue
    {
        ValueCode, ValueDescription, NumericValue, LogicalValue, Formula
    }
}
