/*
 * Registers Revit2020UIProvider as the scoped IRevitUIProvider on an application context, then
 * returns that same context so further registrations can be chained.
 */
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.UI.Provider
{
    public static class Revit2020UIDependencyInjection
    {
        public static IApplicationContext AddRevitUI2020Provider(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IRevitUIProvider, Revit2020UIProvider>();
            return applicationContext;
        }
    }
}
