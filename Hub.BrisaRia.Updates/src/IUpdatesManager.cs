/*
 * Contract for the updates manager that the SignalR hub forwards to: registering a mode and
 * devices, checking and showing updates, and listing updates and modules. The connection callbacks
 * the hub calls come through the base interface.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.Central;
using Contract.Common;

namespace Hub.BrisaRia.Updates
{
    public interface IUpdatesManager : IHubManager<UpdatesHubManager>
    {
        bool RegisterForUpdates(uint mode, IList<Device> devices = null);

        bool RegisterDevicesForUpdate(IList<Device> devices);

        bool RegisterDeviceForUpdates(Device device);

        bool UnregisterDeviceForUpdates(Device device);

        bool CheckForUpdates();

        bool ShowUpdates();

        IList<UpdateItemInfo> GetUpdates();

        IList<UpdateModuleInfo> GetInstalledModules();

        IList<UpdateModuleInfo> GetAdditionalModules();
    }
}
