/*
 * Implements the Revit 2019 variant of the provider by overriding DefaultRevitProvider members
 * that read and write material pattern colors and pattern ids, view filter surface overrides, and
 * parameter filter rules. Each material setter quietly ignores a null material or a null value,
 * and each getter returns Color.InvalidColorValue when no material is given. The view filter
 * methods pass their values straight to OverrideGraphicSettings, and the parameter filter method
 * wraps the given rules in one ElementParameterFilter. The constructor only reports itself to the
 * monitoring context passed to the base class.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Galritra.Logging;

namespace Galritra.ClientTools.Revit.Provider
{
    public class Revit2019Provider
        : DefaultRevitProvider, IRevitProvider
    {
        #region Constructor

        public Revit2019Provider(IMonitoredExecutionContext monitoredExecutionContext)
            : base(monitoredExecutionContext)
        {
            // The base constructor has already run at this point, and the empty using block
            // disposes the scope from MonitorConstructor right away, so the monitoring context
            // records the construction.
            using (monitoredExecutionContext.MonitorConstructor<Revit2019Provider>())
            {
            }
        }

        #endregion Constructor

        #region Set

        /// <summary>
        /// The material is left unchanged when either argument is null, and the other material
        /// setters below use the same guard.
        /// </summary>
        public override void SetMaterialSurfaceForegroundColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.SurfaceForegroundPatternColor = color;
        }

        public override void SetMaterialSurfaceBackgroundColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.SurfaceBackgroundPatternColor = color;
        }

        public override void SetMaterialCutForegroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.CutForegroundPatternColor = color;
        }

        public override void SetMaterialCutBackgroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.CutBackgroundPatternColor = color;
        }

        /// <summary>
        /// Only a null id is skipped; ElementId.InvalidElementId is not null, so it is assigned as
        /// given.
        /// </summary>
        public override void SetMaterialSurfaceForegroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.SurfaceForegroundPatternId = elementId;
        }

        public override void SetMaterialSurfaceBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.SurfaceBackgroundPatternId = elementId;
        }

        public override void SetMaterialCutForegroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.CutForegroundPatternId = elementId;
        }

        public override void SetMaterialCutBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.CutBackgroundPatternId = elementId;
        }

        #endregion Set

        #region Get

        /// <summary>
        /// A null material gives Color.InvalidColorValue instead of null, so callers should check
        /// the returned color's IsValid rather than compare it to null.
        /// </summary>
        public override Color GetMaterialSurfaceForegroundColor(Material material)
        {
            return material != null ? material.SurfaceForegroundPatternColor : Color.InvalidColorValue;
        }

        public override Color GetMaterialSurfaceBackgroundColor(Material material)
        {
            return material != null ? material.SurfaceBackgroundPatternColor : Color.InvalidColorValue;
        }

        public override Color GetMaterialCutForegroundPatternColor(Material material)
        {
            return material != null ? material.CutForegroundPatternColor : Color.InvalidColorValue;
        }

        public override Color GetMaterialCutBackgroundPatternColor(Material material)
        {
            return material != null ? material.CutBackgroundPatternColor : Color.InvalidColorValue;
        }

        #endregion Get

        #region View filter overrides

        /// <summary>
        /// Unlike the material setters, the view filter methods have no null guard, so a null
        /// overrideGraphicSettings throws NullReferenceException.
        /// </summary>
        public override void SetViewFilterSurfaceForgroundPatternColor(OverrideGraphicSettings overrideGraphicSettings, Color color)
        {
            overrideGraphicSettings.SetSurfaceForegroundPatternColor(color);
        }

        /// <summary>
        /// The id is applied to the surface foreground pattern only, not to cut or background
        /// patterns.
        /// </summary>
        public override void SetViewFilterForegroundPatternId(OverrideGraphicSettings overrideGraphicSettings, ElementId elementId)
        {
            overrideGraphicSettings.SetSurfaceForegroundPatternId(elementId);
        }

        /// <summary>
        /// Sets only whether the surface foreground pattern is visible; the pattern color and id
        /// stay as they were.
        /// </summary>
        public override void SetViewFilterForegroundPatternVisible(OverrideGraphicSettings overrideGraphicSettings, bool visible)
        {
            overrideGraphicSettings.SetSurfaceForegroundPatternVisible(visible);
        }

        #endregion View filter overrides

        #region Parameter filter elements

        /// <summary>
        /// A null filter element is skipped, but filterRules is passed on unchecked to the
        /// ElementParameterFilter constructor.
        /// </summary>
        public override void SetParameterFilterRules(ParameterFilterElement filterElement, IList<FilterRule> filterRules)
        {
            if (filterElement == null)
            {
                return;
            }

            // Replaces any element filter the element already has with one ElementParameterFilter,
            // so an element passes only when it meets every rule in the list.
            filterElement.SetElementFilter(new ElementParameterFilter(filterRules));
        }

        #endregion Parameter filter elements
    }
}
