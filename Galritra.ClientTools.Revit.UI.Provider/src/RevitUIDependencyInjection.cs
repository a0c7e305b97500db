/*
 * Registers DefaultRevitUIProvider as the IRevitUIProvider implementation in the application
 * context, then returns that same context so further registration calls can be chained onto it.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Galritra.ClientTools.Revit.UI.Provider
{
    using Autodesk.Revit.UI;
    using Microsoft.Extensions.DependencyInjection.Extensions;
    using Galritra.ServiceProvider;

    /// <summary>
    /// Registers the provider with the add-in's service container.
    /// </summary>
    public static class RevitUIDependencyInjection
    {
        public static IApplicationContext AddRevitUIProvider(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IRevitUIProvider, DefaultRevitUIProvider>();
            return applicationContext;
        }
    }
}
