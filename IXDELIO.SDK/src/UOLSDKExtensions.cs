/*
 * Registers the SDK's services as scoped on the application context and adds each one only when
 * nothing is registered yet for its service type, so implementations supplied by the host take
 * precedence. ICADHost falls back to NoOpCADHost, which throws on use, and both token-provider
 * interfaces fall back to StaticTokenProvider.
 */
using System;
using System.Linq;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection.Extensions;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Converters;

namespace IXDELIO.SDK
{
    public static class UOLSDKExtensions
    {
        public static void AddIxdelioSdk(this IApplicationContext applicationContext)
        {
            // TryAdd keeps registrations made earlier by the host, so overrides must be added
            // before AddIxdelioSdk runs.
            applicationContext.TryAddScoped<IOAUTHClient, OAuthHelpers>();
            applicationContext.TryAddScoped<IAuthorizationService, AuthorizationService>();
            applicationContext.TryAddScoped<IDefaultPropertyValueSetter, DefaultPropertyValueSetter>();
            applicationContext.TryAddScoped<IUOLClient, IXDELIOClient>();
            applicationContext.TryAddScoped<IPropertyValueConverter, PropertyValueConverter>();
            applicationContext.TryAddScoped<IDataTableConverter, DataTableConverter>();

            // Scans every existing registration for ICADHost, whatever its lifetime, so the
            // throwing fallback is added only when the host supplied none.
            if (!applicationContext.Any(service => service.ServiceType.Equals(typeof(ICADHost))))
            {
                applicationContext.TryAddScoped<ICADHost, NoOpCADHost>();
            }

            if (!applicationContext
                .Any(service => service.ServiceType.Equals(typeof(IAuthorizationTokenProvider))))
            {
                // The same implementation backs this interface and IStaticTokenProvider below, but
                // through two separate registrations.
                applicationContext.TryAddScoped<IAuthorizationTokenProvider, StaticTokenProvider>();
            }

            if (!applicationContext
                .Any(service => service.ServiceType.Equals(typeof(IStaticTokenProvider))))
            {
                // Checked on its own, so the host may override either token interface without the
                // other.
                applicationContext.TryAddScoped<IStaticTokenProvider, StaticTokenProvider>();
            }
        }
    }
}
