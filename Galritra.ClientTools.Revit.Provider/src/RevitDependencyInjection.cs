/*
 * Registers DefaultRevitProvider as the scoped IRevitProvider, keeping any earlier IRevitProvider
 * registration, and returns the context for chaining.
 */
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.Provider
{
    public static class RevitDependencyInjection
    {
        public static IApplicationContext AddRevitProvider(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IRevitProvider, DefaultRevitProvider>();

            return applicationContext;
        }
    }
}
