// Stand-in for Microsoft.AspNet.SignalR.Hubs.HubCallerContext (Microsoft.AspNet.SignalR.Core, not
// served by the registry): who is calling a hub.
namespace Microsoft.AspNet.SignalR.Hubs
{
    public class HubCallerContext
    {
        public HubCallerContext(string connectionId)
        {
            ConnectionId = connectionId;
        }

        /// <summary>
        /// The id the client received from /negotiate; it stays the same across reconnects.
        /// </summary>
        public string ConnectionId { get; }
    }
}
