using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;

namespace Galritra.Logging
{
    /// <summary>
    /// Contains extension methods for the IApplicationContext class.
    /// </summary>
    public static class GalritraLoggingSmartInspectExtensions
    {
        /// <summary>
        /// SmartInspect Logging for application that wants to use Galritra Service Provider technology.  This will add logging capability to your application.
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="configureOptions"></param>
        public static void AddGalritraSmartInspectLogging(this IApplicationContext applicationContext, Action<SmartInspectOptions> configureOptions = null)
        {
            // The caller's values are captured into this local instance first so the defaults
            // below can be filled in only where the caller left a field null or empty.
            SmartInspectOptions options = new SmartInspectOptions();
            if (configureOptions != null)
            {
                configureOptions(options);
            }

            // Resolution runs when the options are built. A null or empty name or vendor falls
            // back to the application context, and an empty base path falls back to the local
            // application-data folder, so the endpoint's validation passes unless the context
            // itself has no name or vendor.
            applicationContext.Configure<SmartInspectOptions>(opt =>
            {
                opt.ApplicationName = string.IsNullOrEmpty(options.ApplicationName) ? applicationContext.Name : options.ApplicationName;
                opt.ApplicationVendor = string.IsNullOrEmpty(options.ApplicationVendor) ? applicationContext.Vendor : options.ApplicationVendor;
                // BasePath is only the root. The endpoint adds vendor, name and "Logs" beneath it.
                opt.BasePath = string.IsNullOrEmpty(options.BasePath) ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) : options.BasePath;
                opt.Level = options.Level;
            });

            // Add in the logging endpoint.
            applicationContext.TryAddScoped<ILoggingEndPoint, SmartInspectLoggingEndPoint>();
            
            // Add the logging coordinator.
            applicationContext.AddGalritraLogging();
        }
    }
}
