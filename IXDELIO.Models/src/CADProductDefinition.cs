/*
 * Defines a product by ETIM and modelling class codes plus free-form part info, and carries a
 * sequence of CADPropertyMapping, each pairing a drawing code with a feature code. Every property
 * starts null.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADProductDefinition
    {
        public string EtimClassCode { get; set; }

        public string ModellingClassCode { get; set; }

        public string PartInfo { get; set; }

        public IEnumerable<CADPropertyMapping> PropertyMapping { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(EtimClassCode), EtimClassCode)
                .AppendProperty(nameof(ModellingClassCode), ModellingClassCode)
                .AppendProperty(nameof(PartInfo), PartInfo)
                .AppendProperty(nameof(PropertyMapping), PropertyMapping)
                .ToString();
        }
    }
}
