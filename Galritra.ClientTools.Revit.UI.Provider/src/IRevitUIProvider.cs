/*
 * Declares the contract DefaultRevitUIProvider implements: two parameter-value element selections,
 * and main window handle lookup for both UIControlledApplication and UIApplication.
 */
namespace Galritra.ClientTools.Revit.UI.Provider
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    public interface IRevitUIProvider
    {
        IList<Element> GetSelectionByParameterHasValue(UIDocument uiDocument, int parameterId, bool invert);

        IList<Element> GetSelectionByParameterHasValueIncludingTypeParams(UIDocument uiDocument, int parameterId, bool invert);

        IntPtr GetMainWindowHandle(UIControlledApplication uiApplication);

        IntPtr GetMainWindowHandle(UIApplication uiApplication);
    }
}
