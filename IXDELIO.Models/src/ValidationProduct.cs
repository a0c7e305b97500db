/*
 * Gathers the validation outcome for one CAD product: its CAD properties, a deliverable status
 * pair, ETIM class and model class results, a structure status, per-feature results and an overall
 * status. ToString lists every member and hands nested results to their own listings.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class ValidationProduct
    {
        public string CadId { get; set; }

        public Dictionary<string, string> CadProperties { get; set; }

        /// <summary>
        /// KeyValuePair is a struct, so an unset DeliverableStatus has a null key and a null value
        /// rather than being null itself.
        /// </summary>
        public KeyValuePair<string, string> DeliverableStatus { get; set; }

        public ValidationETIMClassResult EtimClassCodeResult { get; set; }

        public ValidationETIMClassResult EtimModelClassCodeResult { get; set; }

        public ValidationETIMStructureStatus EtimStructureStatus { get; set; }

        public IEnumerable<ValidationFeature> Features { get; set; }

        public ValidationProductResultStatus ValidationStatus { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CadId), CadId)
                .AppendProperty(nameof(CadProperties), CadProperties)
                .AppendProperty(nameof(DeliverableStatus), DeliverableStatus)
                .AppendProperty(nameof(EtimClassCodeResult), EtimClassCodeResult)
                .AppendProperty(nameof(EtimModelClassCodeResult), EtimModelClassCodeResult)
                .AppendProperty(nameof(EtimStructureStatus), EtimStructureStatus)
                .AppendProperty(nameof(Features), Features)
                .AppendProperty(nameof(ValidationStatus), ValidationStatus)
                .ToString();
        }
    }

    public enum ValidationETIMStructureStatus
    {
        OK, DifferentStructure
    }

    /// <summary>
    /// Values 0 to 2 and 10 to 11 leave a gap, and the default is NotValidated.
    /// </summary>
    public enum ValidationProductResultStatus
    {
        NotValidated = 0,
        DifferentStructure_ProductNotChecked = 1,
        DifferentData = 2,
        ValidStructure = 10,
        ValidData = 11
    }
}
