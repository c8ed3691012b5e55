/*
 * SignalR hub that forwards connection lifecycle events and frame-pixel requests to the injected
 * manager. Each lifecycle override first passes the current connection id to the manager, then
 * returns the base implementation's task. The null-conditional calls mean a missing manager is
 * skipped rather than throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Internal;
using Common.LightingLib;
using Contract.Common;
using Contract.LightingEffectsLib;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.LightingEffects
{
    /// <summary>
    /// Sets the hub name that clients use to reach this hub.
    /// </summary>
    [HubName("LightingEffectsHub")]
    public class LightingEffectsHub : Microsoft.AspNet.SignalR.Hub
    {
        private readonly ITextLogger _logger;
        private readonly ILightingEffectsHubManager _manager;

        public LightingEffectsHub(ITextLogger logger, ILightingEffectsHubManager manager)
        {
            _logger = logger;
            _manager = manager;
        }

        public override Task OnConnected()
        {
            _manager?.OnConnected(Context.ConnectionId);
            return base.OnConnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            _manager?.OnDisconnected(stopCalled, Context.ConnectionId);
            return base.OnDisconnected(stopCalled);
        }

        public override Task OnReconnected()
        {
            _manager?.OnReconnected(Context.ConnectionId);
            return base.OnReconnected();
        }

        /// <summary>
        /// Callable by clients; returns null when no manager was injected, otherwise whatever the
        /// manager returns for the device.
        /// </summary>
        public List<FramePixel> GetListFramePixel(Device device)
        {
            return _manager?.GetListFramePixel(device);
        }
    }
}
