using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Extensions.DependencyInjection;

namespace Galritra.ServiceProvider
{
    /// <summary>
    /// A context defining an application or module.
    /// In addition this is also the <see cref="IServiceCollection" /> and the <see cref="IServiceProvider" /> of
    /// this application context.
    /// </summary>
    public class ApplicationContext : IServiceProvider, IServiceCollection, IApplicationContext
    {
        /// <summary>
        /// The service provider to use for resolving type information.
        /// </summary>
        private IServiceProvider providerInstance;

        /// <summary>
        /// Creates a new application context.
        /// </summary>
        /// <param name="name">The human readable application name.</param>
        /// <param name="version">The human readable application version.</param>
        /// <param name="vendor">The human readable application vendor.</param>
        public ApplicationContext(string name, string version, string vendor) : this(name, version, vendor, new ServiceCollection())
        {
        }

        /// <summary>
        /// The internal <see cref="IServiceCollection"/>.
        /// </summary>
        private readonly IServiceCollection serviceCollection = new ServiceCollection();

        /// <summary>
        /// Creates a new instance of a service provider.
        /// </summary>
        /// <param name="name">The human readable application name.</param>
        /// <param name="version">The human readable application version.</param>
        /// <param name="vendor">The human readable application vendor.</param>
        /// <param name="serviceCollection">The allocated <see cref="IServiceCollection"/></param>
        public ApplicationContext(string name, string version, string vendor, IServiceCollection serviceCollection)
        {
            // The collection passed in is used as is, not copied, so whatever it already holds is
            // registered too and later changes through either reference show up in both. This
            // replaces the collection created by the field initializer.
            this.serviceCollection = serviceCollection;
            // Registering this context as the IApplicationContext singleton lets any resolved
            // service take the context as a dependency. It happens before the first lookup can
            // build the provider, so the registration is always part of it.
            this.serviceCollection.AddSingleton(typeof(IApplicationContext), this);
            this.Name = name;
            this.Vendor = vendor;
            this.Version = version;
        }

        /// <summary>
        /// The application name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; }

        /// <summary>
        /// The application vendor.
        /// </summary>
        /// <value>The vendor.</value>
        public string Vendor { get; }

        /// <summary>
        /// The application version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; }

        /// <summary>
        /// Access to <see cref="ServiceDescriptor"/> at given index.
        /// </summary>
        public ServiceDescriptor this[int index] { get => this.serviceCollection[index]; set => this.serviceCollection[index] = value; }

        /// <inheritsdoc />
        void ICollection<ServiceDescriptor>.Add(ServiceDescriptor item)
        {
            // Implemented explicitly, so adding a descriptor needs a reference typed as a
            // collection, such as IServiceCollection, which the AddSingleton style extension
            // methods use.
            this.serviceCollection.Add(item);
        }

        /// <inheritsdoc />
        public void Clear()
        {
            // Clearing also removes the IApplicationContext registration made in the constructor;
            // if no provider has been built yet, lookups of the context will then return null.
            this.serviceCollection.Clear();
        }

        /// <inheritsdoc />
        public bool Contains(ServiceDescriptor item)
        {
            return this.serviceCollection.Contains(item);
        }

        /// <inheritsdoc />
        public void CopyTo(ServiceDescriptor[] array, int arrayIndex)
        {
            this.serviceCollection.CopyTo(array, arrayIndex);
        }

        /// <inheritsdoc />
        public IEnumerator<ServiceDescriptor> GetEnumerator()
        {
            return this.serviceCollection.GetEnumerator();
        }

        /// <inheritsdoc />
        public object GetService(Type serviceType)
        {
            // The provider is built once, on the first lookup, from the descriptors registered up
            // to then. Descriptors added, removed or replaced afterwards still change the
            // collection but are not seen by lookups, since the cached provider is never rebuilt.
            // Two threads making the first lookup at once may each build a provider.
            if (this.providerInstance == null)
            {
                this.providerInstance = this.serviceCollection.BuildServiceProvider();
            }

            return this.providerInstance.GetService(serviceType);
        }

        /// <inheritsdoc />
        public int IndexOf(ServiceDescriptor item)
        {
            return this.serviceCollection.IndexOf(item);
        }

        /// <inheritsdoc />
        public void Insert(int index, ServiceDescriptor item)
        {
            this.serviceCollection.Insert(index, item);
        }

        /// <inheritsdoc />
        public bool Remove(ServiceDescriptor item)
        {
            return this.serviceCollection.Remove(item);
        }

        /// <inheritsdoc />
        public void RemoveAt(int index)
        {
            this.serviceCollection.RemoveAt(index);
        }

        /// <inheritsdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <inheritsdoc />
        public int Count => this.serviceCollection.Count;

        /// <inheritsdoc />
        public bool IsReadOnly => this.serviceCollection.IsReadOnly;
    }
}
