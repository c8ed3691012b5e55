/*
 * Defines the update operations: checking for updates, showing them, registering and unregistering
 * devices by product, edition and vendor ID, and listing updates and modules. It also declares
 * events for available updates, update preparation and completed uninstalls.
 */
using System;
using System.Collections.Generic;

namespace Common.BrisaRia.Updates
{
    /// <summary>
    /// Handlers receive the module name and a flag that is true only for a successful uninstall.
    /// </summary>
    public delegate void OnInstallationEvent(InstallEventArgs args);
    public delegate void OnUpdatesEvent(UpdatesEventArgs args);

    public interface IUpdates
    {
        Boolean CheckForUpdates();
        Boolean CheckForCachedUpdates();  
        Boolean ShowUpdates();
        Boolean RegisterDeviceForUpdates(UInt32 pid, UInt32 eid, UInt32 vid);
        Boolean UnregisterDeviceForUpdates(UInt32 pid, UInt32 eid, UInt32 vid);
        IList<Contract.Central.UpdateItemInfo> GetUpdates();
        IList<Contract.Central.UpdateModuleInfo> GetInstalledModules();
        IList<Contract.Central.UpdateModuleInfo> GetAdditionalModules();
        Boolean RegisterForUpdates(UInt32 mode, IList<Contract.Common.Device> devices = null);

        event OnUpdatesEvent OnUpdatesAvailable;
        event OnUpdatesEvent OnPrepareForUpdates;
        event OnInstallationEvent OnUninstallationCompleted;
    }
}
