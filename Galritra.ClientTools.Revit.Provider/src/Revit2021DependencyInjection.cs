/*
 * Registers the Revit 2021 provider as the scoped IRevitProvider on an application context, as a
 * chainable extension method.
 */
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.ClientTools.Revit.Provider
{
    public static partial class Revit2021DependencyInjection
    {
        /// <summary>
        /// It adds the provider for the Revit 2021 version.
        /// </summary>
        public static IApplicationContext AddRevit2021Provider(this IApplicationContext applicationContext)
        {
            // The Try form skips this when IRevitProvider is already registered, so an earlier
            // provider registration is kept.
            applicationContext.TryAddScoped<IRevitProvider, Revit2021Provider>();
            // Returning the same context lets further registrations be chained.
            return applicationContext;
        }
    }
}
