/*
 * Registers Revit2022Provider as the scoped IRevitProvider through a chainable extension on the
 * application context.
 */
using Galritra.ClientTools.Revit.Provider;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.Provider
{
    public static partial class Revit2021DependencyInjection
    {
        public static IApplicationContext AddRevit2022Provider(this IApplicationContext applicationContext)
        {
            // TryAdd keeps any earlier IRevitProvider registration, so the first provider
            // registered wins.
            applicationContext.TryAddScoped<IRevitProvider, Revit2022Provider>();
            // Returning the context lets registrations be chained.
            return applicationContext;
        }
    }
}
