using Newtonsoft.Json;
using System;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Unit Definition with ForgeTypeId
    /// </summary>
    public class UnitDefinition
    {
        /// <summary>
        /// ForgeTypeId string value
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// ForgeTypeId string value
        /// </summary>
        [JsonProperty(PropertyName = "unit")]
        public string Unit { get; set; }

    }
}
