/*
 * Registers the scoped monitoring context and, unless an ILoggingEndPoint is already registered, a
 * scoped no-op endpoint, so a custom endpoint must be registered before this call to take effect.
 */
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Linq;

namespace Galritra.Logging
{
    public static class GalritraLoggingExtensions
    {
        public static void AddGalritraLogging(this IApplicationContext applicationContext)
        {
            applicationContext.TryAddScoped<IMonitoredExecutionContext, MonitoredExecutionContext>();

            if (!applicationContext.Any(service => service.ServiceType.Equals(typeof(ILoggingEndPoint))))
                applicationContext.TryAddScoped<ILoggingEndPoint, NoOpLoggingEndPoint>();
        }
    }
}
