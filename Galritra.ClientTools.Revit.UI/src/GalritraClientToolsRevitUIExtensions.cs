/*
 * Registers the client tool managers and logging in an application context. Both overloads add the
 * placement, selection and window managers as transients with TryAdd, then add logging. The
 * version overload also adds Revit UI providers chosen by comparing the version string. It then
 * stores the context returned by AddRevitUIProvider in RevitGlobals.ApplicationContext.
 */
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.UI.Managers;
using Galritra.ClientTools.Revit.UI.Provider;
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.UI
{
    public static class GalritraClientToolsRevitUIExtensions
    {
        /// <summary>
        /// Add client tools for revit ui to application context
        /// </summary>
        /// <param name="applicationContext"></param>
        /// 
        /// <code>
        /// applicationContext.AddGalritraClientToolsForRevitUI(); 
        /// </code>
        public static void AddGalritraClientToolsForRevitUI(this IApplicationContext applicationContext)
        {
            // TryAdd keeps any existing registration for the interface, so an implementation
            // registered earlier wins; transient means each resolve creates a new manager.
            applicationContext.TryAddTransient<IPlacementManager, PlacementManager>();
            applicationContext.TryAddTransient<ISelectionManager, SelectionManager>();
            applicationContext.TryAddTransient<IWindowManager, WindowManager>();

            // dependencies
            applicationContext.AddGalritraLogging();
        }

        /// <summary>
        /// Add client tools for revit ui to application context
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="revitVersion"></param>
        /// <code>
        /// applicationContext.AddGalritraClientToolsForRevitUI(revitVersion);            
        /// </code>

        public static void AddGalritraClientToolsForRevitUI(this IApplicationContext applicationContext, string revitVersion)
        {
            applicationContext.TryAddTransient<IPlacementManager, PlacementManager>();
            applicationContext.TryAddTransient<ISelectionManager, SelectionManager>();
            applicationContext.TryAddTransient<IWindowManager, WindowManager>();

            // dependencys
            applicationContext.AddGalritraLogging();
            // revitVersion must not be null. The two checks are independent and cumulative: "2021"
            // adds both the 2020 and 2019 providers, "2019" adds only the 2019 one, and "2018"
            // adds neither.
            if (revitVersion.CompareTo("2020") >= 0) {
                applicationContext.AddRevitUI2020Provider();
            }
            if (revitVersion.CompareTo("2019") >= 0) {
                applicationContext.AddRevitUI2019Provider();
            }
            // Only this overload sets the global context, using the value AddRevitUIProvider
            // returns; the parameterless overload leaves it untouched.
            RevitGlobals.ApplicationContext = applicationContext.AddRevitUIProvider();
        }
    }
}
