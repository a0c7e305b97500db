/*
 * Describes a CAD product by its ETIM class and its modelling class, each with a code, change
 * code, version and description, plus two identifiers, a name and a sequence of CADProperty
 * entries. All values are settable and start null. ToString lists every property and hands the
 * Properties entries to CADProperty's own listing.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADProduct
    {
        public string EtimClassCode { get; set; }

        public string EtimClassCodeChangeCode { get; set; }

        public string EtimClassCodeVersion { get; set; }

        public string EtimClassDescription { get; set; }

        /// <summary>
        /// Id is a string while ProductId is a nullable long. The two are independent, and nothing
        /// here keeps them in step.
        /// </summary>
        public string Id { get; set; }

        public string ModellingClassCode { get; set; }

        public string ModellingClassCodeChangeCode { get; set; }

        public string ModellingClassCodeVersion { get; set; }

        public string ModellingClassDescription { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Nullable, so an unset ProductId is null rather than 0. It is a long, whereas
        /// ProductIdFilter holds int ids.
        /// </summary>
        public long? ProductId { get; set; }

        public IEnumerable<CADProperty> Properties { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(EtimClassCode), EtimClassCode)
                .AppendProperty(nameof(EtimClassCodeChangeCode), EtimClassCodeChangeCode)
                .AppendProperty(nameof(EtimClassCodeVersion), EtimClassCodeVersion)
                .AppendProperty(nameof(EtimClassDescription), EtimClassDescription)
                .AppendProperty(nameof(Id), Id)
                .AppendProperty(nameof(ModellingClassCode), ModellingClassCode)
                .AppendProperty(nameof(ModellingClassCodeChangeCode), ModellingClassCodeChangeCode)
                .AppendProperty(nameof(ModellingClassCodeVersion), ModellingClassCodeVersion)
                .AppendProperty(nameof(ModellingClassDescription), ModellingClassDescription)
                .AppendProperty(nameof(Name), Name)
                .AppendProperty(nameof(ProductId), ProductId)
                .AppendProperty(nameof(Properties), Properties)
                .ToString();
        }
    }
}
