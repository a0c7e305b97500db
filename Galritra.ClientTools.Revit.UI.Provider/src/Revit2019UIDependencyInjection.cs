/*
 * Registers Revit2019UIProvider as the scoped IRevitUIProvider and returns the same context so
 * registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.UI.Provider
{
    using Galritra.ServiceProvider;

    public static class Revit2019UIDependencyInjection
    {
        public static IApplicationContext AddRevitUI2019Provider(this IApplicationContext applicationContext)
        {
            // The try-add form leaves any earlier IRevitUIProvider registration in place.
            applicationContext.TryAddScoped<IRevitUIProvider, Revit2019UIProvider>();
            return applicationContext;
        }
    }

}
