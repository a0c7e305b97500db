using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// General management of views
    /// </summary>
    public interface IViewManager
    {
        /// <summary>
        /// Initialize the object
        /// </summary>
        /// <param name="doc"></param>
        void Initialize(Document doc);

        /// <summary>
        /// Apply a given template to the given view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defTemplateName"></param>
        /// <returns></returns>
        bool ApplyTemplateToView(View view, string defTemplateName, bool linkViewToTemplate);

        /// <summary>
        /// Apply a given template to the given view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defTemplate"></param>
        /// <param name="linkViewToTemplate"></param>
        /// <returns></returns>
        bool ApplyTemplateToView(View view, View defTemplate, bool linkViewToTemplate);

        /// <summary>
        /// Create a new view from a given level
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        View CreateView(string viewName, Level level, ViewType viewType);

        /// <summary>
        /// Create a new view from a ViewFamilyType giving a name and the default template
        /// </summary>
        /// <param name="viewFamilyTypeName"></param>
        /// <param name="viewType"></param>
        /// <param name="defTemplateName"></param>
        /// <returns></returns>
        ElementType CreateViewFamilyType(string viewFamilyTypeName, ViewType viewType, string defTemplateName);

        /// <summary>
        /// Create a new view from a ViewFamilyType giving a name and the default template
        /// </summary>
        /// <param name="viewFamilyTypeName"></param>
        /// <param name="viewType"></param>
        /// <param name="defaultTemplate"></param>
        /// <returns></returns>
        ElementType CreateViewFamilyType(string viewFamilyTypeName, ViewType viewType, View defaultTemplate);

        /// <summary>
        /// Viewport on sheet with a given 2D location
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="view"></param>
        /// <param name="location2D"></param>
        void CreateViewOnSheet(ViewSheet sheet, View view, UV location2D);

        /// <summary>
        /// Get all views
        /// </summary>
        /// <returns></returns>
        List<ViewFamilyType> GetAllViewFamilyTypes();

        /// <summary>
        /// Get all views
        /// </summary>
        /// <returns></returns>
        ViewSet GetAllViews();

        /// <summary>
        /// Get all views
        /// </summary>
        /// <returns></returns>
        ViewSet GetAllViewTemplates();

        /// <summary>
        /// Get the given view template
        /// </summary>
        /// <param name="templateName"></param>
        /// <returns></returns>
        View GetTemplate(string templateName);

        /// <summary>
        /// Get the view with the given name and view type
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="viewType"></param>
        /// <returns></returns>
        View GetView(string viewName, ViewType viewType);

        /// <summary>
        /// Get the view family type using the name and the desired view family
        /// </summary>
        /// <param name="viewTypeName"></param>
        /// <param name="viewFamilyType"></param>
        /// <returns></returns>
        ViewFamilyType GetViewFamilyType(string viewTypeName, ViewFamily viewFamilyType);

        /// <summary>
        /// Get the view family type with the given name and the given view type
        /// </summary>
        /// <param name="viewTypeName"></param>
        /// <param name="viewType"></param>
        /// <returns></returns>
        ViewFamilyType GetViewFamilyType(string viewTypeName, ViewType viewType);

        /// <summary>
        /// Hide the specified elements in the given view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="elementIds"></param>
        void HideinView(View view, ICollection<ElementId> elementIds);

        /// <summary>
        /// Lock a 3d View
        /// </summary>
        /// <param name="view3D"></param>
        bool Lock3DView(View3D view3D);

        /// <summary>
        /// Unhide the unhidden elements in the given view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="elementIds"></param>
        void UnhideInView(View view, ICollection<ElementId> elementIds);

        /// <summary>
        /// Set parameter filter rules
        /// </summary>
        /// <param name="filterElement"></param>
        /// <param name="filterRules"></param>
        void SetParameterFilterRules(ParameterFilterElement filterElement, IList<FilterRule> filterRules);

        /// <summary>
        /// Set the forground pattern color for surface fill
        /// </summary>
        /// <param name="overrideGraphicSettings"></param>
        /// <param name="color"></param>
        void SetViewFilterSurfaceForgroundPatternColor(OverrideGraphicSettings overrideGraphicSettings, Color color);

        /// <summary>
        /// Set the forground pattern Id for surface fill
        /// </summary>
        /// <param name="overrideGraphicSettings"></param>
        /// <param name="elementId"></param>
        void SetViewFilterForegroundPatternId(OverrideGraphicSettings overrideGraphicSettings, ElementId elementId);

        /// <summary>
        /// Set the forground pattern visibility for surface fill
        /// </summary>
        /// <param name="overrideGraphicSettings"></param>
        /// <param name="visible"></param>
        void SetViewFilterForegroundPatternVisible(OverrideGraphicSettings overrideGraphicSettings, bool visible);
    }
}
