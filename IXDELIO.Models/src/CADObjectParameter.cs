/*
 * Describes one named parameter of a CAD object: its type, unit, value type, value and a separate
 * filter value, all strings, plus three flags. Every property is plain and settable, and ToString
 * lists all nine in declaration order.
 */
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{

    public class CADObjectParameter
    {
        public bool IsLookupTableParameter { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// All three bools default to false, so a new parameter has IsLookupTableParameter, NewType
        /// and Required all off until set.
        /// </summary>
        public bool NewType { get; set; }

        public bool Required { get; set; }

        public string Type { get; set; }

        public string Unit { get; set; }

        public string Value { get; set; }
        public string FilterValue { get; set; }

        public string ValueType { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(IsLookupTableParameter), IsLookupTableParameter)
                .AppendProperty(nameof(Name), Name)
                .AppendProperty(nameof(NewType), NewType)
                .AppendProperty(nameof(Required), Required)
                .AppendProperty(nameof(Type), Type)
                .AppendProperty(nameof(Unit), Unit)
                .AppendProperty(nameof(Value), Value)
                .AppendProperty(nameof(FilterValue), FilterValue)
                .AppendProperty(nameof(ValueType), ValueType)
                .ToString();
        }
    }
}
