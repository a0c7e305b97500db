/*
 * Supplies the Revit main window handle by reading MainWindowHandle directly from either Revit UI
 * application object, overriding both of the base provider's overloads; the constructor only wraps
 * itself in a monitoring scope.
 */
namespace Galritra.ClientTools.Revit.UI.Provider
{
    using Galritra.Logging;

    public class Revit2019UIProvider : Galritra.ClientTools.Revit.UI.Provider.DefaultRevitUIProvider, Galritra.ClientTools.Revit.UI.Provider.IRevitUIProvider
    {
        public Revit2019UIProvider(IMonitoredExecutionContext monitoredExecutionContext) : base(monitoredExecutionContext)
        {
            // The using block disposes the monitor scope as soon as construction ends.
            using (monitoredExecutionContext.MonitorConstructor<Revit2019UIProvider>())
            {
                // Do nothing
            }
        }

        public override System.IntPtr GetMainWindowHandle(Autodesk.Revit.UI.UIControlledApplication uiApplication)
        {
            return uiApplication.MainWindowHandle;
        }

        public override System.IntPtr GetMainWindowHandle(Autodesk.Revit.UI.UIApplication uiApplication)
        {
            return uiApplication.MainWindowHandle;
        }
    }
}
