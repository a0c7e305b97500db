using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Settings for one family type. Parameters is keyed by string and can hold one entry per key.
    /// </summary>
    public class TypeData
    {
        /// <summary>
        /// If no Parent then a path can be specified to prepend to File location
        /// </summary>
        public string Path { get; set; }
        public string TypeName { get; set; }
        public Dictionary<string, ParameterInfo> Parameters { get; set; }
    }
}
