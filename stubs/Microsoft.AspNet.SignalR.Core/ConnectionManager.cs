// Stand-in for the connection manager of Microsoft.AspNet.SignalR.Core (not served by the
// registry): one hub context per hub name, all sending through the same connection registry as
// the hubs mapped with the same resolver.
using System;
using System.Collections.Concurrent;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal sealed class ConnectionManager : IConnectionManager
    {
        private readonly ConcurrentDictionary<string, IHubContext> _contexts =
            new ConcurrentDictionary<string, IHubContext>(StringComparer.OrdinalIgnoreCase);

        public ConnectionManager(ConnectionRegistry registry)
        {
            Registry = registry;
        }

        internal ConnectionRegistry Registry { get; }

        public IHubContext GetHubContext<T>() where T : IHub
        {
            string name = HubLocator.GetHubName(typeof(T));
            return _contexts.GetOrAdd(name, n => new HubContext(new HubConnectionContext(Registry, n)));
        }

        private sealed class HubContext : IHubContext
        {
            public HubContext(IHubConnectionContext<dynamic> clients)
            {
                Clients = clients;
            }

            public IHubConnectionContext<dynamic> Clients { get; }
        }
    }
}
