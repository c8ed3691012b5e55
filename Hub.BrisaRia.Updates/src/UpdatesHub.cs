/*
 * SignalR hub that clients reach as "UpdatesHub"; every connection event and every client-callable
 * method is passed straight to the injected updates manager. The hub keeps no state of its own:
 * SignalR creates a hub instance per call, so connected clients and the registered mode live in
 * the singleton manager. When no manager was injected, boolean methods return false and list
 * methods return null instead of throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Internal;
using Contract.Central;
using Contract.Common;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.BrisaRia.Updates
{
    [HubName("UpdatesHub")]
    public class UpdatesHub : Microsoft.AspNet.SignalR.Hub
    {
        private readonly ITextLogger _logger;
        private readonly IUpdatesManager _manager;

        public UpdatesHub(ITextLogger logger, IUpdatesManager manager)
        {
            _logger = logger;
            _manager = manager;
        }

        public override Task OnConnected()
        {
            // Each lifecycle override reports the connection id to the manager first and then
            // returns the base implementation's task.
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

        public bool RegisterForUpdates(uint mode, IList<Device> devices = null) => _manager != null && _manager.RegisterForUpdates(mode, devices);

        public bool RegisterDevicesForUpdate(IList<Device> devices) => _manager != null && _manager.RegisterDevicesForUpdate(devices);

        public bool RegisterDeviceForUpdates(Device device) => _manager != null && _manager.RegisterDeviceForUpdates(device);

        public bool UnregisterDeviceForUpdates(Device device) => _manager != null && _manager.UnregisterDeviceForUpdates(device);

        public bool CheckForUpdates() => _manager != null && _manager.CheckForUpdates();

        public bool ShowUpdates() => _manager != null && _manager.ShowUpdates();

        public IList<UpdateItemInfo> GetUpdates() => _manager?.GetUpdates();

        public IList<UpdateModuleInfo> GetInstalledModules() => _manager?.GetInstalledModules();

        public IList<UpdateModuleInfo> GetAdditionalModules() => _manager?.GetAdditionalModules();
    }
}
