// Part of the stand-in for the Zentevik Hue service (not in the repo): the hub the client's
// ZentevikHueClient listens on; every status of the simulated bridge is sent to all its clients as
// OnZentevikHueStatusChanged(status).
using Contract.ZentevikHue;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ZentevikHueSimulator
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
