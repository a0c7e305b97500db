/*
 * Defines one contract for collecting Revit elements from a UIDocument. Elements can come from the
 * current selection, a filter criterion, the whole project or a given view. A view query can also
 * take nesting, crop box and family name options. Implementations also prompt the user to pick
 * elements or a snapped point.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Galritra.ClientTools.Revit.UI.Models;

namespace Galritra.ClientTools.Revit.UI.Managers {
    public interface ISelectionManager {
        IList<Element> GetSelectedElements(UIDocument uiDocument);
        IList<Element> GetElementsByQuery(UIDocument uiDocument, FilterCriterium filterCriterium);
        IList<Element> GetElementsInProject(UIDocument uiDocument);
        IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId);
        IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId, bool allowNested);
        IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId, bool allowNested, bool useCropboxFilter, IList<string> familyNamesToFilter=null);
        /// <summary>
        /// Callers must pass the fourth argument, because a call with only three arguments fits
        /// both overloads and C# cannot choose between them.
        /// </summary>
        IList<Element> SelectElements(UIDocument uiDocument, Type selectionType, string message, bool skipPreselection = false);
        IList<Element> SelectElements(UIDocument uiDocument, Type selectionType, string message, IList<Element> preSelectedElements = null);
        IList<T> SelectElementsOfType<T>(UIDocument uiDocument, string message);
        XYZ PickPoint(UIDocument uiDocument, string message, ObjectSnapTypes snapTypes);
    }
}
