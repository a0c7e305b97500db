using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Controls.Authorization;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// Contains dependency injection methods for the <see cref="UOLSDKControlsExtensions" />.
    /// </summary>
    public static class UOLSDKControlsExtensions
    {
        /// <summary>
        /// Adds the <see cref="IUOLClientControls" /> implementation with different controls to the specified <see cref="IServiceCollection" />.
        /// </summary>
        /// <param name="applicationContext">The <see cref="IApplicationContext" /> to add the services to.</param>
        public static void AddIxdelioSdkControls(this IApplicationContext applicationContext)
        {
            // Both option types take the application name from the context, so the name passed to
            // the service in the edit URL always matches the host application.
            applicationContext.Configure<EtimPickerDialogOptions>(options => options.ApplicationName = applicationContext.Name);
            applicationContext.Configure<IXDELIOEditDialogOptions>(options => options.ApplicationName = applicationContext.Name);

            // TryAdd keeps any token provider the host registered earlier; this interactive
            // provider is only a fallback.
            applicationContext.TryAddScoped<IAuthorizationTokenProvider, InteractiveAuthorizationTokenProvider>();

            applicationContext.AddTransient<LoginDialog>();
            applicationContext.AddTransient<LogoutDialog>();
            applicationContext.AddTransient<EtimPickerDialog>();
            applicationContext.AddTransient<IXDELIOEditDialog>();

            // The client controls are a singleton, while each dialog is transient so every request
            // gets fresh browser state.
            applicationContext.AddSingleton<IUOLClientControls, IXDELIOClientControls>();

            // The base SDK services are registered after the fallbacks above, so these try-add
            // registrations take precedence.
            applicationContext.AddIxdelioSdk();
        }
    }
}
