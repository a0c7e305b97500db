/*
 * Registers this library's services on an application context: the ribbon creator as a transient
 * service first, then logging.
 */
using Galritra.Logging;
using Galritra.ServiceProvider;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.Revit.Ribbon.API
{
    public static class GalritraRevitRibbonAPIExtension
    {
        public static void AddGalritraRevitRibbonAPI(this IApplicationContext applicationContext)
        {
            // A transient lifetime means each resolution of IRibbonCreator builds a new
            // RibbonCreator.
            applicationContext.TryAddTransient<IRibbonCreator, RibbonCreator>();
            applicationContext.AddGalritraLogging();
        }
    }
}
