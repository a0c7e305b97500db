/*
 * Returns WinForms window wrappers for host windows, either by finding a process by name or from
 * the running Revit application. Both public methods run inside a timed monitoring block from the
 * injected context. Any exception becomes a logged error and a null result instead of being
 * thrown. For the application overload, the Revit version string decides whether the handle comes
 * from the Revit API or from the current process.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.UI.Models;
using Galritra.Logging;
// ReSharper disable ConvertToExpressionBodyWhenPossible

namespace Galritra.ClientTools.Revit
{
    /// <summary>
    /// Kept only for existing callers. It is not registered by AddGalritraClientToolsForRevitUI, so
    /// it must be constructed by hand with a monitoring context.
    /// </summary>
    [Obsolete("WindowTools is deprecated, please use IWindowManager instead.")]
    public class WindowTools
    {
        /// <summary>
        /// Supplied by the constructor; each public method opens a timed block from it and logs
        /// caught exceptions through that block.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public WindowTools(IMonitoredExecutionContext monitoredExecutionContext)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        /// <returns>IWin32Window</returns>
        public IWin32Window GetWindowHandle(string processName)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<WindowTools>(nameof(GetWindowHandle)).WithTiming()) {
                try {
                    var processes = Process.GetProcessesByName(processName);

                    if (processes.Length > 0) {
                        // When several processes share the name, only the first array entry is
                        // used; a process without a main window gives a wrapper around
                        // IntPtr.Zero, not null.
                        return new WindowHandle(processes[0].MainWindowHandle);
                    }
                    return null;
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the window handle of the current process
        /// </summary>
        /// <returns>IWin32Window</returns>
        [Obsolete("GetWindowHandle is deprecated, please use IWindowManager.GetMainWindowHandle instead.")]
        public IWin32Window GetWindowHandle(UIControlledApplication uiApplication)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<WindowTools>(nameof(GetWindowHandle)).WithTiming()) {
                try {
                    // String comparison on the version number: "2019" or "2021" compares at or
                    // above "2019" and uses the API handle, while "2018" falls back to the current
                    // process's main window.
                    if (uiApplication.ControlledApplication.VersionNumber.CompareTo("2019") >= 0) {
                        return new WindowHandle(this.GetMainWindowHandle(uiApplication));
                    } else {
                        Process process = Process.GetCurrentProcess();
                        if (process != null) {
                            return new WindowHandle(process.MainWindowHandle);
                        }
                        return null;
                    }
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the handle directly from the Revit API; within this class it is reached only for
        /// versions comparing at or above "2019".
        /// </summary>
        private IntPtr GetMainWindowHandle(UIControlledApplication uiApplication)
        {
            return uiApplication.MainWindowHandle;
        }
    }
}
