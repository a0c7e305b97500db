/*
 * Describes one entry of CADExchange.projectParameters: its name, value type, scope, category
 * binding and a value, under camelCase JSON names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Without a StringEnumConverter, Json.NET writes these members as integers, so inserting or
    /// reordering them changes what stored files mean.
    /// </summary>
    public enum BindCategory
    {
        ALL,
        SHEET,
        PROJECTINFO,
        ALLFAMILIES,
        ALLMODEL,
        All,
        UsedInModel,
        AllModelCategories,
        ProjectGridsModelView,
        ProjectInformation,
        ByCategory,
    }

    public class ProjectParameter
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "valueType")]
        public ParameterValueType ValueType { get; set; }

        [JsonProperty(PropertyName = "categories")]
        public List<string> Categories { get; set; }

        [JsonProperty(PropertyName = "bindCategory")]
        public BindCategory BindCategory { get; set; }

        [JsonProperty(PropertyName = "parameterType")]
        public ParameterType ParameterType { get; set; }

        [JsonProperty(PropertyName = "parameterValue")]
        public object ParameterValue { get; set; } // depends on the Value
    }
}
