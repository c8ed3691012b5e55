// Stand-in for the hub connection context of Microsoft.AspNet.SignalR.Core (not served by the
// registry): Clients.All and Clients.Client(id) of one hub, as dynamic proxies.
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR.Hubs
{
    // IHubConnectionContext<object> is the same type as IHubConnectionContext<dynamic>, which C#
    // does not allow to name in a base list.
    internal sealed class HubConnectionContext : IHubConnectionContext<object>
    {
        private readonly ConnectionRegistry _registry;
        private readonly string _hubName;

        public HubConnectionContext(ConnectionRegistry registry, string hubName)
        {
            _registry = registry;
            _hubName = hubName;
            All = new ClientProxy(registry, hubName, null);
        }

        public dynamic All { get; }

        public dynamic Client(string connectionId)
        {
            return new ClientProxy(_registry, _hubName, connectionId);
        }
    }
}
