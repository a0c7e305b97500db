/*
 * Holds one named parameter with its scope, value type and unit.
 */
using System;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    public class ParameterInfo
    {
        public string Name { get; set; }
        public ParameterType Type { get; set; }

        /// <summary>
        /// SetParameterValue removes an entry instead of storing null here.
        /// </summary>
        public Object Value { get; set; }

        public ParameterValueType ValueType { get; set; }

        public string UnitType { get; set; }
    }
}
