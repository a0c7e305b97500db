using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Routing Rule item
    /// </summary>
    public class RoutingRuleItem
    {
        /// <summary>
        /// Loaded Family context
        /// </summary>
        public FamilySymbol FamilySymbol {get;set;}

        /// <summary>
        /// Placement category 
        /// </summary>
        public PartCategory PartCategory { get; set; }

        /// <summary>
        /// Minimum size range
        /// </summary>
        public double MinimumSize { get; set; }

        /// <summary>
        /// Maximum size range
        /// </summary>
        public double MaximumSize { get; set; }
    }
}
