/*
 * Defines a contract for getting native window handles. The main Revit window can be found from
 * either application object, and any other window by process name.
 */
using System;
using Autodesk.Revit.UI;

namespace Galritra.ClientTools.Revit.UI.Managers {
    public interface IWindowManager {
        IntPtr GetMainWindowHandle(UIControlledApplication uiControlledApplication);
        IntPtr GetMainWindowHandle(UIApplication uiApplication);
        System.Windows.Forms.IWin32Window GetWindowHandle(string processName);
    }
}
