using System;
using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.UI.Models
{
    /// <summary>
    /// Settings for one filter rule, with no JSON attributes here. Value is kept as text, so
    /// FilterValueType decides how it is compared against the parameter.
    /// </summary>
    public class FilterCriterium
    {
        /// <summary>
        /// Parameter Id to filter on
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Filter Operator
        /// </summary>
        public FilterOperator Operator { get; set; }

        /// <summary>
        /// Filter Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Filter Value Type. Use this to filter on specific Value type (f.e. String and Double are not exchangeble)
        /// </summary>
        public FilterValueType FilterValueType { get; set; }

        /// <summary>
        /// Case sensitive.
        /// </summary>
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Ignore Type parameters when Parameter is filtered by Instance and filter on Type parameter.
        /// So if parameter not found for instance, try find of Type.
        /// </summary>
        public bool AllowTypeParameters { get; set; }
    }
}
