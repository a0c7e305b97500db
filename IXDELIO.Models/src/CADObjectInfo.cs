/*
 * Describes a CAD object by its application and ETIM identifiers, held as strings, along with
 * per-language file names, parameters, a lookup table, tags and a status. The constructor
 * pre-creates both lists so items can be added at once. ToString lists every property in
 * declaration order.
 */
using System.Collections.Generic;
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADObjectInfo
    {
        /// <summary>
        /// Creates empty LanguageData and Parameters lists, so a new object never starts with null
        /// collections. The setters can still replace them with null later.
        /// </summary>
        public CADObjectInfo()
        {
            LanguageData = new List<LanguageInfo>();
            Parameters = new List<CADObjectParameter>();
        }

        public string CadApplication { get; set; }

        public string CadApplicationVersion { get; set; }

        public string Category { get; set; }

        public string EtimClassCode { get; set; }

        /// <summary>
        /// Version fields are strings here, whereas CADContentVersion keeps its class versions as
        /// ints, so moving values between the two needs a conversion.
        /// </summary>
        public string EtimClassCodeVersion { get; set; }

        public string EtimModelClassCodeVersion { get; set; }

        public IList<LanguageInfo> LanguageData { get; set; }

        public string LookupTable { get; set; }

        public string ModelClassCode { get; set; }

        public IList<CADObjectParameter> Parameters { get; set; }

        /// <summary>
        /// Defaults to Test, the first enum member, until set.
        /// </summary>
        public CADObjectStatus Status { get; set; }

        public string Tags { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CadApplication), CadApplication)
                .AppendProperty(nameof(CadApplicationVersion), CadApplicationVersion)
                .AppendProperty(nameof(Category), Category)
                .AppendProperty(nameof(EtimClassCode), EtimClassCode)
                .AppendProperty(nameof(EtimClassCodeVersion), EtimClassCodeVersion)
                .AppendProperty(nameof(EtimModelClassCodeVersion), EtimModelClassCodeVersion)
                .AppendProperty(nameof(LanguageData), LanguageData)
                .AppendProperty(nameof(LookupTable), LookupTable)
                .AppendProperty(nameof(ModelClassCode), ModelClassCode)
                .AppendProperty(nameof(Parameters), Parameters)
                .AppendProperty(nameof(Status), Status)
                .AppendProperty(nameof(Tags), Tags)
                .ToString();
        }
    }

    /// <summary>
    /// Members take implicit values, Test = 0 and Released = 1, so inserting a member before
    /// Released shifts any stored number.
    /// </summary>
    public enum CADObjectStatus
    {
        Test, Released

    }
}
