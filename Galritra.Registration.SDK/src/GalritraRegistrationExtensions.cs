using System;
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Galritra.Registration.SDK
{
  /// <summary>
  /// Extends the ApplicationContext with the registration client.
  /// </summary>
  public static class GalritraRegistrationExtensions
  {
    /// <summary>
    /// Registers <see cref="IRegistrationClient" />; the optional callback sets the address of the
    /// registration route.
    /// </summary>
    public static void AddGalritraRegistration(this IApplicationContext applicationContext, Action<RegistrationClientOptions> configureRegistration = null)
    {
      if (configureRegistration != null)
      {
        applicationContext.Configure(configureRegistration);
      }
      else
      {
        applicationContext.AddOptions();
      }

      applicationContext.TryAddTransient<IRegistrationClient, RegistrationClient>();
      applicationContext.AddGalritraLogging();
    }
  }
}
