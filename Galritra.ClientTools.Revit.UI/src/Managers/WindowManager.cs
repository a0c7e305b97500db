/*
 * Exposes host window handles. The two GetMainWindowHandle overloads pass the application object
 * unchanged to the UI provider: one for the startup UIControlledApplication, one for
 * UIApplication. GetWindowHandle finds a process by name itself, inside a timed monitoring block
 * that also records the process name. Lookup failures are logged and become null.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.UI.Models;
using Galritra.ClientTools.Revit.UI.Provider;
using Galritra.Logging;
// ReSharper disable ConvertToExpressionBodyWhenPossible

namespace Galritra.ClientTools.Revit.UI.Managers
{
    internal class WindowManager : IWindowManager
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        /// <summary>
        /// Source of main window handles for both application types.
        /// </summary>
        private readonly IRevitUIProvider revitUIProvider;

        public WindowManager(IMonitoredExecutionContext monitoredExecutionContext, IRevitUIProvider revitUIProvider) {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.revitUIProvider = revitUIProvider;
        }

        public IntPtr GetMainWindowHandle(UIControlledApplication uiApplication)
        {
            return this.revitUIProvider.GetMainWindowHandle(uiApplication);
        }

        public IntPtr GetMainWindowHandle(UIApplication uiApplication)
        {
            return this.revitUIProvider.GetMainWindowHandle(uiApplication);
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        /// <returns>IWin32Window</returns>
        public IWin32Window GetWindowHandle(string processName)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<WindowManager>(nameof(GetWindowHandle)).
                WithParameter("processName", processName).
                WithTiming()) {
                try {
                    var processes = Process.GetProcessesByName(processName);

                    if (processes.Length > 0) {
                        // The first process returned for the name is used; a process without a
                        // main window gives a wrapper around IntPtr.Zero, not null.
                        return new WindowHandle(processes[0].MainWindowHandle);
                    }
                    // Null here means no process with that name is running.
                    return null;
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    return null;
                }
            }
        }
    }
}
