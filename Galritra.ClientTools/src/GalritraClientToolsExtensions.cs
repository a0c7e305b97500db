/*
 * Registers the ClientTools services on an application context. File-storage options get either
 * built-in defaults or the caller's delegate, and registry options always take the context's name
 * and vendor. The tool interfaces are then mapped to their implementations, and logging is added
 * last.
 */
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;

namespace Galritra.ClientTools
{
    /// <summary>
    /// Extends the ApplicationContext by providing Tool methods
    /// </summary>
    public static class GalritraClientToolsExtensions
    {
        /// <summary>
        /// register the Galritra ClientTools services
        /// </summary>
        /// <param name="applicationContext"></param>
        /// <param name="configureLocalFileStorage"></param>
        public static void AddGalritraClientTools(this IApplicationContext applicationContext, Action<LocalFileStorageOptions> configureLocalFileStorage = null)
        {
            // set Local file storage defaults
            if (configureLocalFileStorage == null)
            {
                // The defaults below apply only when no delegate is passed; a supplied delegate is
                // the only configuration this method gives file storage, so it must set every
                // value it needs.
                applicationContext.Configure<LocalFileStorageOptions>(options =>
                {
                    options.ApplicationName = applicationContext.Name;
                    options.ApplicationVendor = applicationContext.Vendor;
                    // Defaults to the current user's local application data folder.
                    options.BasePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                });
            }
            else
            {
                applicationContext.Configure(configureLocalFileStorage);
            }

            // set registry defaults
            applicationContext.Configure<RegistryManagerOptions>(options =>
            {
                options.ApplicationName = applicationContext.Name;
                options.ApplicationVendor = applicationContext.Vendor;
            });

            // register the tool services
            applicationContext.TryAddTransient<ICSVManager, CSVManager>();
            applicationContext.TryAddTransient<ILocalFileStorage, LocalFileStorage>();
            applicationContext.TryAddTransient<IRegistryManager, RegistryManager>();
            applicationContext.TryAddTransient<IUpdateManager, UpdateManager>();
            applicationContext.TryAddTransient<IIOHelper, IOHelper>();
            // IOHelper builds its own ZipLib instances with new, passing its ZipPassword, so
            // changing this mapping does not affect IOHelper.
            applicationContext.TryAddTransient<IZipLib, ZipLib>();

            // register ClientTools Logging
            applicationContext.AddGalritraLogging();
        }
    }
}
