/*
 * Bridges an injected updates service to SignalR clients: client calls arrive through the hub and
 * are forwarded to the service, while the service's prepare and available events are broadcast to
 * all connected clients. Each forwarded call catches and logs any exception and returns false, an
 * empty list or null instead. The hub context is captured when a client connects, and the mode
 * passed to RegisterForUpdates is remembered so unregistration can check it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Internal;
using Common.BrisaRia.Updates;
using Contract.Central;
using Contract.Common;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.BrisaRia.Updates
{
    public class UpdatesHubManager : IUpdatesManager
    {
        private readonly ITextLogger _logger;
        private readonly IUpdates _updates;
        /// <summary>
        /// Set only in OnConnected; until a client has connected it is null and the event handlers
        /// broadcast nothing.
        /// </summary>
        private IHubContext _context;
        private readonly IThreadSafeList<UpdatesClient> _clients;
        /// <summary>
        /// Last mode given to RegisterForUpdates, stored whenever the service call returns, even
        /// with false; zero until then, which blocks UnregisterDeviceForUpdates.
        /// </summary>
        private uint _mode;

        public UpdatesHubManager(ITextLogger logger, IUpdates updates, IThreadSafeList<UpdatesClient> clients)
        {
            _logger = logger;
            _clients = clients;
            _updates = updates;
            // Handlers stay attached for the manager's lifetime; as a container singleton it is
            // constructed once, so each event is handled once.
            _updates.OnPrepareForUpdates += OnPrepareForUpdates;
            _updates.OnUpdatesAvailable += OnUpdatesAvailable;
        }

        public void OnUpdatesAvailable(UpdatesEventArgs args)
        {
            try
            {
                _logger.Info($"Sending OnUpdatesAvailable {_clients?.Count} client/s.");
                // Clients.All is dynamic, so this invokes a client-side OnUpdatesAvailable
                // callback with the update count; the catch keeps a broadcast failure from
                // propagating back into the service raising the event.
                _context?.Clients.All.OnUpdatesAvailable(args.Count);
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
            }
        }

        public void OnPrepareForUpdates(UpdatesEventArgs args)
        {
            try
            {
                _logger.Info($"Sending OnPrepareForUpdates {_clients?.Count} client/s.");
                _context?.Clients.All.OnPrepareForUpdates(args.Count);
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
            }
        }

        public void OnConnected(string connectionid)
        {
            // Fetching the context here, on every connect, is what enables the event broadcasts
            // above.
            _context = GlobalHost.ConnectionManager.GetHubContext<UpdatesHub>();
            _clients?.Add(new UpdatesClient(connectionid));
        }

        public void OnDisconnected(bool stopCalled, string connectionid)
        {
            // A fresh client object is passed, so removal finds the stored entry only if the list
            // compares clients by connection id rather than by reference.
            _clients?.Remove(new UpdatesClient(connectionid));
        }

        public void OnReconnected(string connectionid)
        {
            _clients?.Add(new UpdatesClient(connectionid));
        }

        public bool RegisterForUpdates(uint mode, IList<Device> devices = null)
        {
            var result = false;

            try
            {
                if (_updates != null)
                {
                    result = _updates.RegisterForUpdates(mode, devices);
                    _mode = mode;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Registers every device and returns true only if all succeed; &amp;= evaluates its right
        /// side each time, so a failure does not stop later devices. Example: three devices
        /// returning true, false, true leave result false with all three attempted. An empty list
        /// returns true; a null list throws inside the try and returns false.
        /// </summary>
        public bool RegisterDevicesForUpdate(IList<Device> devices)
        {
            var result = true;
            try
            {
                foreach (var device in devices)
                {
                    result &= RegisterDeviceForUpdates(device);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                result = false;
            }

            return result;
        }

        public bool RegisterDeviceForUpdates(Device device)
        {
            var result = false;

            try
            {
                if (_updates != null)
                {
                    // A null device throws here and is caught below, returning false.
                    result = _updates.RegisterDeviceForUpdates(device.Product_ID, device.Edition_ID, device.Vendor_ID);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
            }

            return result;
        }

        public bool UnregisterDeviceForUpdates(Device device)
        {
            var result = false;

            try
            {
                // Requires a nonzero mode from an earlier RegisterForUpdates call; otherwise
                // returns false without contacting the service.
                if (_updates != null && _mode > 0)
                {
                    result = _updates.UnregisterDeviceForUpdates(device.Product_ID, device.Edition_ID, device.Vendor_ID);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
            }

            return result;
        }

        public bool CheckForUpdates()
        {
            var result = false;

            try
            {
                if (_updates != null)
                {
                    result = _updates.CheckForUpdates();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                result = false;
            }

            return result;
        }

        public bool ShowUpdates()
        {
            var result = false;

            try
            {
                if (_updates != null)
                {
                    result = _updates.ShowUpdates();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                result = false;
            }

            return result;
        }

        public IList<UpdateItemInfo> GetUpdates()
        {
            IList<UpdateItemInfo> result = new List<UpdateItemInfo>();

            try
            {
                if (_updates != null)
                {
                    // On an exception the empty list created above is returned, unlike the module
                    // getters below, which return null.
                    result = _updates.GetUpdates();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
            }

            return result;
        }

        public IList<UpdateModuleInfo> GetInstalledModules()
        {
            IList<UpdateModuleInfo> result = new List<UpdateModuleInfo>();

            try
            {
                if (_updates != null)
                {
                    result = _updates.GetInstalledModules();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                // Failure yields null, while a missing service still yields the empty list created
                // above.
                result = null;
            }

            return result;
        }

        public IList<UpdateModuleInfo> GetAdditionalModules()
        {
            IList<UpdateModuleInfo> result = new List<UpdateModuleInfo>();

            try
            {
                if (_updates != null)
                {
                    result = _updates.GetAdditionalModules();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{ex.Message}: {MethodBase.GetCurrentMethod().Name}");
                result = null;
            }

            return result;
        }
    }
}
