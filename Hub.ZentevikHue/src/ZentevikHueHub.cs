// The hub the client's ZentevikHueClient (072) listens on; every status of the Hue bridge (here
// the simulated one, stubs/ZentevikHueSimulator) is sent to all its clients as
// OnZentevikHueStatusChanged(status).
using Contract.ZentevikHue;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using ZentevikHueSimulator;

namespace Hub.ZentevikHue
{
    [HubName("ZentevikHueHub")]
    public class ZentevikHueHub : Microsoft.AspNet.SignalR.Hub
    {
    }

    /// <summary>Passes the bridge's statuses to the hub's clients.</summary>
    public class ZentevikHueHubRelay
    {
        public ZentevikHueHubRelay(SimulatedHueBridge bridge)
        {
            bridge.StatusChanged += Send;
        }

        private static void Send(ZentevikHueStatus status)
        {
            IHubContext context = GlobalHost.ConnectionManager.GetHubContext<ZentevikHueHub>();
            context?.Clients.All.OnZentevikHueStatusChanged(status);
        }
    }
}
