// Stand-in for Microsoft.AspNet.SignalR.Hub (Microsoft.AspNet.SignalR.Core, not served by the
// registry): the base class of the service's hubs. A hub instance lives for one call: the server
// creates it, sets Context and Clients, calls the method or lifecycle event and disposes it.
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    public abstract class Hub : IHub
    {
        /// <summary>
        /// The calling connection.
        /// </summary>
        public HubCallerContext Context { get; set; }

        /// <summary>
        /// The hub's clients: All, or Client(connectionId); calls on them are sent to the clients.
        /// </summary>
        public IHubConnectionContext<dynamic> Clients { get; set; }

        public virtual Task OnConnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }

        public virtual Task OnReconnected()
        {
            return Task.FromResult(0);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
