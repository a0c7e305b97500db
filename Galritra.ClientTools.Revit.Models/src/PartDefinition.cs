using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Part Definition
    /// </summary>
    public class PartDefinition
    {
        /// <summary>
        /// Id = '{Guid}' definition is in PascalCaseId
        /// E.g. "Id" : "{34d348b2-b44b-4bb2-a063-17e81ddbf8d0}"
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The Element Id, this is just a quick lookup instead of translating the Id first.
        /// </summary>
        [JsonIgnore]
        public int E_Id { get; set; }

        /// <summary>
        /// Name of a part, definition in PascalCaseName
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The optional parameters of the part
        /// </summary>
        [JsonProperty(PropertyName = "parameters")]
        public IList<ParameterInfo> Parameters { get; set; } = new List<ParameterInfo>();

        /// <summary>
        /// 2-stage lookup for FamilyName, first look in given Name and if the parameter is given
        /// use the FamilyName parameter value
        /// </summary>
        /// <returns></returns>
        public string GetFamilyName()
        {
            // The part name is the fallback when no FamilyName parameter is present.
            string familyName = this.Name;

            // The name is matched case-insensitively and only the first match is used. A null
            // Parameters list keeps the fallback.
            var parm = this.Parameters?.Where(item => item.Name.Equals("FamilyName", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (parm != null)
            {
                // A parameter that exists but holds null still gives the part name rather than
                // null.
                familyName = parm.Value?.ToString() ?? familyName;
            }

            return familyName;
        }

        /// <summary>
        /// In what type to place the instances
        /// </summary>
        /// <returns></returns>
        public string GetTypeName()
        {
            // The literal "default" is returned when no TypeName parameter is present or when it
            // holds null.
            string typeName = "default";

            var parm = this.Parameters?.Where(item => item.Name.Equals("TypeName", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (parm != null)
            {
                typeName = parm.Value?.ToString() ?? typeName;
            }

            return typeName;
        }

        /// <summary>
        /// Works like the instance version, but new entries are tagged as type parameters. A null
        /// value removes the match, and Remove(null) is a no-op when nothing matched.
        /// </summary>
        public void SetParameterValue(string parameterName, object parameterValue, ParameterValueType valueType = ParameterValueType.String, string unitType = null)
        {
            if (Parameters == null)
            {
                Parameters = new List<ParameterInfo>();
            }

            var p = Parameters.Where(item => item.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (p == null && parameterValue != null)
            {
                // String and bool values set their own ValueType, so the valueType argument only
                // applies to other values, such as numbers.
                Parameters.Add(new ParameterInfo() { Name = parameterName, ValueType = parameterValue is string? ParameterValueType.String : parameterValue is bool ? ParameterValueType.Bool : valueType, Value = parameterValue, UnitType = unitType, Type = ParameterType.Type});
            }
            else
                if (parameterValue == null)
                    Parameters.Remove(p);
            else
            {
                // An update leaves UnitType and Type as they were.
                p.Value = parameterValue;
                p.ValueType = parameterValue is string ? ParameterValueType.String : parameterValue is bool ? ParameterValueType.Bool : valueType;
            }
        }


        /// <summary>
        /// The old single-material field stays readable for older JSON. Materials holds the list
        /// form.
        /// </summary>
        [Obsolete("This property is deprecated, use Materials instead.", false)]
        /// <summary>
        /// Material info from the model
        /// </summary>
        [JsonProperty(PropertyName = "material")]
        public MaterialDefinition Material { get; set; }

        /// <summary>
        /// Materials info from the model
        /// </summary>
        [JsonProperty(PropertyName = "materials")]
        public IList<MaterialDefinition> Materials { get; set; }

        /// <summary>
        /// List of Instances of this part
        /// </summary>
        [JsonProperty(PropertyName = "instances")]
        public IList<InstancePlacement> Instances { get; set; } = new List<InstancePlacement>();

        /// <summary>
        /// List of SubParts of this part
        /// </summary>
        [JsonProperty(PropertyName = "subParts")]
        public IList<PartDefinition> SubParts { get; set; } = new List<PartDefinition>();
    }
}
