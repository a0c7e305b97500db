using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Group Definition
    /// </summary>
    public class GroupDefinition
    {
        /// <summary>
        /// Id = '{Guid}' definition is in PascalCaseId
        /// E.g. "Id" : "{34d348b2-b44b-4bb2-a063-17e81ddbf8d0}"
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Name of the group, definition in PascalCaseName
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Type of Group, e.g. Model or Detail Group
        /// </summary>
        [JsonProperty(PropertyName = "groupType")]
        public string GroupType { get; set; }

        /// <summary>
        /// List of Instances that are member of the group
        /// </summary>
        [JsonProperty(PropertyName = "members")]
        public IList<string> Members { get; set; }

        /// <summary>
        /// Location of the originating object, which means that this matrix should be applied first when
        /// adding to a parent structure.
        /// </summary>
        [JsonProperty(PropertyName = "location")]
        public PositionMatrix Location { get; set; }

        /// <summary>
        /// Custom parameters of the group instance
        /// </summary>
        [JsonProperty(PropertyName = "parameters")]
        public IList<ParameterInfo> Parameters { get; set; }
    }
}
