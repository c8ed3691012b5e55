// Stand-in for Microsoft.AspNet.SignalR.DefaultDependencyResolver (Microsoft.AspNet.SignalR.Core,
// not served by the registry): a type-to-factory table, preset with the connection manager (which
// owns the connections and their messages) and the default hub activator.
using System;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR
{
    internal sealed class DefaultDependencyResolver : IDependencyResolver
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        /// <summary>
        /// Presets only the connection manager and hub activator, so GetService gives null for the
        /// message bus, serializer or trace manager, which SignalR's own resolver presets.
        /// </summary>
        public DefaultDependencyResolver()
        {
            var connectionManager = new ConnectionManager(new ConnectionRegistry());
            Register(typeof(IConnectionManager), () => connectionManager);
            var activator = new DefaultHubActivator(this);
            Register(typeof(IHubActivator), () => activator);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));
            Func<object> factory;
            lock (_factories)
                _factories.TryGetValue(serviceType, out factory);
            return factory?.Invoke();
        }

        public void Register(Type serviceType, Func<object> activator)
        {
            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));
            if (activator == null)
                throw new ArgumentNullException(nameof(activator));
            lock (_factories)
                _factories[serviceType] = activator;
        }
    }
}
