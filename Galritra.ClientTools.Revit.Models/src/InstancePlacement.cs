using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// A single instance of a part with all position info
    /// </summary>
    public class InstancePlacement
    {
        /// <summary>
        /// Unique Id of the instance placement
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Parent Id of the instance placement, this is the group if latter part of a group
        /// </summary>
        [JsonProperty(PropertyName = "parentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// PartDefinition Id of the instance, this is just a quick lookup instead of following the Parent links.
        /// </summary>
        [JsonIgnore]
        public int DefinitionId { get; set; }

        /// <summary>
        /// The Element Id, this is just a quick lookup instead of translating the Id first.
        /// </summary>
        [JsonIgnore]
        public int E_Id { get; set; }

        /// <summary>
        /// Position of the instance relative to its Parent
        /// </summary>
        [JsonProperty(PropertyName = "position")]
        public PositionMatrix Position { get; set; }

        /// <summary>
        /// Optional Line definition, especially for lighting fixtures
        /// </summary>
        [JsonProperty(PropertyName = "line")]
        public LinePlacement Line { get; set; }

        /// <summary>
        /// The Custom parameters
        /// </summary>
        [JsonProperty(PropertyName = "parameters")]
        public IList<ParameterInfo> Parameters { get; set; }

        /// <summary>
        /// Material info from the model
        /// </summary>
        [JsonProperty(PropertyName = "materials")]
        public IList<MaterialDefinition> Materials { get; set; }

        /// <summary>
        /// HostId, this is the physical host if any
        /// </summary>
        [JsonProperty(PropertyName = "hostId")]
        public string HostId { get; set; }

        /// <summary>
        /// Ids this instance is joined to (for group transition, gnd to underground rail)
        /// </summary>
        [JsonProperty(PropertyName = "joinedTo")]
        public IList<string> JoinedTo { get; set; }


        /// <summary>
        /// Converts the stored degrees to radians, e.g. 90 becomes about 1.5708. Line must be set
        /// first, or this throws a NullReferenceException.
        /// </summary>
        public double GetLineRotationAngle()
        {
            return Line.Rotation * Math.PI / 180;
        }

        /// <summary>
        /// Adds, updates or removes an instance parameter by name, matched case-insensitively. A
        /// null value removes the match, and a new entry is always tagged as an instance parameter.
        /// </summary>
        public void SetParameterValue(string parameterName, object parameterValue, ParameterValueType valueType = ParameterValueType.String, string unitType = null)
        {
            if (Parameters == null)
            {
                Parameters = new List<ParameterInfo>();
            }

            // Only the first match is touched, so a duplicate name further down the list keeps its
            // old value. An entry with a null Name throws here.
            var p = Parameters.Where(item => item.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (p == null && parameterValue != null)
            {
                // String and bool values override the valueType passed in, so that argument only
                // counts for other value types.
                Parameters.Add(new ParameterInfo() { Name = parameterName, ValueType = parameterValue is string ? ParameterValueType.String : parameterValue is bool ? ParameterValueType.Bool : valueType, Value = parameterValue, UnitType = unitType, Type = ParameterType.Instance });
            }
            else
                if (parameterValue == null)
                Parameters.Remove(p);
            else
            {
                // unitType is applied only when the entry is created. An update keeps the unit it
                // already had.
                p.Value = parameterValue;
                p.ValueType = parameterValue is string ? ParameterValueType.String : parameterValue is bool ? ParameterValueType.Bool : valueType;
            }
        }
    }
}
