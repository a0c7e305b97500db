/*
 * Registers Revit2019Provider as the scoped IRevitProvider implementation on the application
 * context, then returns that same context so registration calls can be chained.
 */
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.Provider
{
    public static class Revit2019DependencyInjection
    {
        public static IApplicationContext AddRevit2019Provider(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IRevitProvider, Revit2019Provider>();
            return applicationContext;
        }
    }
}
