/*
 * Registers Revit2023Provider as the scoped IRevitProvider on the application context, then
 * returns that same context so further registrations can be chained onto the call.
 */
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.Provider
{
    public static class Revit2023DependencyInjection
    {
        public static IApplicationContext AddRevit2023Provider(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IRevitProvider, Revit2023Provider>();
            return applicationContext;
        }
    }
}
