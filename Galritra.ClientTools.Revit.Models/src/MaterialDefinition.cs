using System;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Material entry, matched to the model through E_UId, which is kept out of the JSON.
    /// </summary>
    public class MaterialDefinition
    {
        /// <summary>
        /// Id = '{Guid}' definition is in PascalCaseId
        /// E.g. "Id" : "{34d348b2-b44b-4bb2-a063-17e81ddbf8d0}"
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Name of the material, definition in PascalCaseName
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Material color: RR_GG_BB
        /// </summary>
        [JsonProperty(PropertyName = "rgbColor")]
        public string RGBColor { get; set; }

        /// <summary>
        /// Unique id wich is not serialized
        /// </summary>
        [JsonIgnore]
        public string E_UId { get; set; }
    }
}
