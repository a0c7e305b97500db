using System;

using Microsoft.Extensions.DependencyInjection;

namespace Galritra.ServiceProvider
{
    /// <summary>
    /// A context defining an application or module.
    /// In addition this is also the <see cref="IServiceCollection" /> and the <see cref="IServiceProvider" /> of
    /// this application context.
    /// </summary>
    public interface IApplicationContext : IServiceProvider, IServiceCollection
    {
        /// <summary>
        /// The application name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// The application vendor.
        /// </summary>
        /// <value>The vendor.</value>
        string Vendor { get; }

        /// <summary>
        /// The application version.
        /// </summary>
        /// <value>The version.</value>
        string Version { get; }
    }
}
