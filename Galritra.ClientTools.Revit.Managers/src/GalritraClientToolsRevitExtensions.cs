using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Provider;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit
{
    public static class GalritraClientToolsRevitExtensions
    {
        /// <summary>
        /// Add the Revit client tools (managers) to the application context, with the Revit
        /// provider of the given Revit version.
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="revitVersion"></param>
        /// <code>
        /// applicationContext.AddGalritraClientToolsForRevit(revitVersion);
        /// </code>
        public static void AddGalritraClientToolsForRevit(this IApplicationContext applicationContext, string revitVersion)
        {
            applicationContext.Configure<GalritraClientToolsForRevitOptions>(options => options.RevitVersion = revitVersion);

            applicationContext.TryAddTransient<IUtilManager, UtilManager>();
            applicationContext.TryAddTransient<IParameterManager, ParameterManager>();
            applicationContext.TryAddTransient<IElementManager, ElementManager>();
            applicationContext.TryAddTransient<IDisplacementManager, DisplacementManager>();
            applicationContext.TryAddTransient<IFamilyManager, FamilyManager>();
            applicationContext.TryAddTransient<ISystemManager, SystemManager>();
            applicationContext.TryAddTransient<ILookupTableManager, LookupTableManager>();

            // dependencies: csv and registry managers, logging
            applicationContext.AddGalritraClientTools();

            // The providers register with TryAdd, so the first one added wins: the newest one the
            // version reaches. The default provider is the last resort.
            if (revitVersion.CompareTo("2023") >= 0)
            {
                applicationContext.AddRevit2023Provider();
            }
            if (revitVersion.CompareTo("2022") >= 0)
            {
                applicationContext.AddRevit2022Provider();
            }
            if (revitVersion.CompareTo("2021") >= 0)
            {
                applicationContext.AddRevit2021Provider();
            }
            if (revitVersion.CompareTo("2019") >= 0)
            {
                applicationContext.AddRevit2019Provider();
            }
            applicationContext.AddRevitProvider();
        }
    }
}
