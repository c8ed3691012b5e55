// Stand-in for Microsoft.AspNet.SignalR.IHubContext (Microsoft.AspNet.SignalR.Core, not served by
// the registry): reaches a hub's clients from outside a hub call.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    public interface IHubContext
    {
        IHubConnectionContext<dynamic> Clients { get; }
    }
}
