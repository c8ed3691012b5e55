// Stand-in for Microsoft.AspNet.SignalR.Hubs.IHub (Microsoft.AspNet.SignalR.Core, not served by
// the registry): what an IHubActivator returns and the server drives.
using System;
using System.Threading.Tasks;

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHub : IDisposable
    {
        HubCallerContext Context { get; set; }

        IHubConnectionContext<dynamic> Clients { get; set; }

        Task OnConnected();

        Task OnDisconnected(bool stopCalled);

        Task OnReconnected();
    }
}
