// Stand-in for Microsoft.AspNet.SignalR.Infrastructure.IConnectionManager
// (Microsoft.AspNet.SignalR.Core, not served by the registry): hands out hub contexts.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    public interface IConnectionManager
    {
        /// <summary>
        /// The context of hub T, the same object on every call.
        /// </summary>
        IHubContext GetHubContext<T>() where T : IHub;
    }
}
