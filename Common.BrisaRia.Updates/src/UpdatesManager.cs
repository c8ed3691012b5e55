/*
 * Connects an update client to account, service-status and device-detection events and exposes it
 * through IUpdates. When user settings report UpdatesSet, a client is built; it registers the
 * product, drops devices left from an earlier session, then registers each plugged device and runs
 * a check. Plug and unplug events register and unregister devices, which are tracked locally by
 * PID. A Stopped status or the start of logout unregisters devices, detaches handlers and disposes
 * the client. Client events are re-raised as this class's events, and most public methods return
 * false, null or empty when there is no logged-in user or no client.
 */
using Common.DeviceDetection;
using Common.GameManager;
using Common.Host;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Contract.Central;
using Ixtelin.ActionService;
using Ixtelin.ServiceClientBase;
using Ixtelin.Updater;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Common.BrisaRia.Updates
{
    public class UpdatesManager : IUpdates
    {
        private readonly ITextLogger _logger;
        private readonly IAccounts _accounts;
        private readonly IServiceStatus _serviceStatus;
        private readonly ISystemEvents _systemEvents;
        private readonly IDeviceDetection _deviceDetection;
        private readonly IThreadSafeList<PluggedDevice> _pluggedDevices;
        private readonly IGameManager _gameManager;

        /// <summary>
        /// Null until a settings load reports UpdatesSet, and set back to null on stop, so a later
        /// settings load builds a new client and registers the plugged devices again.
        /// </summary>
        private UpdateClient _client = null;
        private UInt32 _mode = 0;
        /// <summary>
        /// Holds the PIDs registered through this instance. It is keyed by PID alone, so a second
        /// device with the same PID but another edition or vendor is refused by
        /// RegisterDeviceForUpdates.
        /// </summary>
        private List<uint> _registeredDevices;

        public event OnUpdatesEvent OnUpdatesAvailable;
        public event OnUpdatesEvent OnPrepareForUpdates;
        public event OnInstallationEvent OnUninstallationCompleted;

        public UpdatesManager(ITextLogger logger,
                              IAccounts accounts,
                              IServiceStatus serviceStatus,
                              ISystemEvents systemEvents,
                              IDeviceDetection deviceDetection,
                              IThreadSafeList<PluggedDevice> pluggeDevices,
                              IGameManager gameManager)
        {
            _logger = logger;
            _accounts = accounts;
            _serviceStatus = serviceStatus;
            _systemEvents = systemEvents;
            _registeredDevices = new List<uint>();
            _deviceDetection = deviceDetection;
            _pluggedDevices = pluggeDevices;
            _gameManager = gameManager;

            // No client is created in the constructor; the handlers wired here build it on
            // settings load and tear it down on stop or logout.
            _accounts.OnPostLoadUserSettingsSR += _accounts_OnPostLoadUserSettingsSR;
            _accounts.LogoutStarted += _accounts_LogoutStarted;
            _serviceStatus.OnServiceStatusChangedEvent += _serviceStatus_OnServiceStatusChangedEvent;
            _deviceDetection.PreDeviceAdded += _deviceDetection_PreDeviceAdded;
            _deviceDetection.PreDeviceRemoved += _deviceDetection_PreDeviceRemoved;
        }

        private void _accounts_OnPostLoadUserSettingsSR(Contract.Central.UserSettingsChangedEnum status)
        {
            // Only the UpdatesSet status starts the client, and InitializeUpdatesClient does
            // nothing while a client exists, so repeated notifications create no second client.
            if (status == Contract.Central.UserSettingsChangedEnum.UpdatesSet)
            {
                InitializeUpdatesClient();
            }
        }

        private void _accounts_LogoutStarted(LogoutAccountsEventArgs args)
        {
            // Logout reuses the Stopped teardown, which has effect only if IsLoggedInUser has not
            // yet turned false when this event is raised.
            _serviceStatus_OnServiceStatusChangedEvent(ServiceStatus.Stopped);
        }

        private void _serviceStatus_OnServiceStatusChangedEvent(ServiceStatus status)
        {
            // Only an explicit false stops here; if _accounts is null, the comparison is false and
            // the teardown goes on.
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return;
            }

            if (status == ServiceStatus.Stopped && _client != null)
            {
                // Devices come from the client's own list, not _registeredDevices, and
                // UnregisterDeviceForUpdates still skips any whose PID this instance did not
                // register.
                var registered = _client?.GetRegisteredDevices();
                if (registered != null)
                {
                    foreach (IxtelinDevice dev in registered)
                    {
                        if (dev != null)
                        {
                            _logger.Info(String.Format("Unregistering device from update client. Name: {0} PID: {1} EID: {2}",
                                            dev.DeviceName, dev.Pid, dev.Edition));

                            UnregisterDeviceForUpdates(dev.Pid, dev.Edition, dev.Vid);
                        }
                    }
                }

                // Cleared after the loop because unregistering looks PIDs up in this list;
                // clearing also drops PIDs whose client-side unregister failed.
                _registeredDevices.Clear();

                // Handlers are detached before disposal so that events from the old client no
                // longer reach this manager once it is replaced.
                _client.UpdatesAvailable -= UpdatesAvailable;
                _client.PrepareForUpdate -= PrepareForUpdate;
                _client.ModuleUninstallComplete -= ModuleUninstallComplete;

                _client?.Dispose();
                _client = null;
            }
        }

        private void InitializeUpdatesClient()
        {
            // This guard makes initialization run once per client lifetime; a new client appears
            // only after teardown sets _client back to null.
            if (_client == null)
            {
                _client = new UpdateClient();
                // Handlers are attached before the product registration below, so anything the
                // client raises from that point on is forwarded.
                _client.UpdatesAvailable += UpdatesAvailable;
                _client.PrepareForUpdate += PrepareForUpdate;
                _client.ModuleUninstallComplete += ModuleUninstallComplete;

                try
                {
                    _client?.RegisterForUpdates(
                        new ProductDetails(BrisaRiaProperties.ProjectName)
                        {
                            CurrentVersion = GetInstalledIxtelinSynapseVersion(),
                            StorageLocation = BrisaRiaProperties.UpdatePath,
                            IconPath = System.IO.Path.Combine(Constants.IXTELIN_BIN, "Synapse.ico")
                        });

                    var registered = _client?.GetRegisteredDevices();
                    if (registered != null)
                    {
                        foreach (IxtelinDevice dev in registered)
                        {
                            if (dev != null)
                            {
                                _logger.Info(String.Format("Unregistering device from update client. Name: {0} PID: {1} EID: {2}",
                                                dev.DeviceName, dev.Pid, dev.Edition));

                                // Removed directly on the client, since this instance keeps no local
                                // record of devices registered in an earlier session.
                                _client.UnregisterDevice(dev);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e.Message);
                }

                // Plugged devices are registered even if the try block failed, and the check below
                // runs even when a registration returns false, for example when the PID is already
                // tracked.
                foreach (var device in _pluggedDevices.List)
                {
                    if (RegisterDeviceForUpdates(device.PID, device.EID, device.VID))
                        _logger.Info(String.Format("{0} successfully registered for updates.", device.PID));
                    else
                        _logger.Error(String.Format("{0} failed to register for updates.", device.PID));

                    // Running check for each registered device provides ability for server 
                    // to prioritize update for devices connected.
                    CheckForUpdates();
                }
            }
        }

        private void _deviceDetection_PreDeviceRemoved(PreDeviceDetection_EventArgs args)
        {
            // A false result covers a PID never registered here, no logged-in user, no client, or
            // no exact match in the client's list; each case is only logged.
            if (UnregisterDeviceForUpdates(args.PID, args.EID, args.VID))
                _logger.Info(String.Format("{0} successfully unregistered for updates.", args.PID));
            else
                _logger.Error(String.Format("{0} failed to unregister for updates.", args.PID));
        }

        private void _deviceDetection_PreDeviceAdded(PreDeviceDetection_EventArgs args)
        {
            // PID 0xF01 is filtered out before registration, so it neither enters
            // _registeredDevices nor triggers an update check.
            if (args.PID == 0xF01)
            {
                _logger.Debug("Ignoring ixtelin bootloader pid");
                return;
            }

            // Unlike initialization, this path runs a check only when registration succeeds, so
            // plugging in an already tracked PID again does not trigger one.
            if (RegisterDeviceForUpdates(args.PID, args.EID, args.VID))
            {
                _logger.Info(String.Format("{0} successfully registered for updates.", args.PID));

                // Running check for each registered device provides ability for server 
                // to prioritize update for devices connected.
                CheckForUpdates();
            }
            else
                _logger.Error(String.Format("{0} failed to register for updates.", args.PID));
        }

        /// <summary>
        /// Reads ProductVersion under HKLM; a missing key, a missing value or an empty string
        /// leaves the result at 0.0.0.0.
        /// </summary>
        private Version GetInstalledIxtelinSynapseVersion()
        {
            Version szSynapseVersion = new Version(0, 0, 0, 0);

            const string synapseRegistryKeyPath = @"SOFTWARE\Ixtelin\Welbevia\IxtelinSynapse";
            const string synapseRegistryKeyValue = "ProductVersion";
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(synapseRegistryKeyPath))
            {
                if (key != null)
                {
                    if ((key.GetValue(synapseRegistryKeyValue) != null))
                    {
                        var value = key.GetValue(synapseRegistryKeyValue) as string;
                        if (value != string.Empty)
                        {
                            // A string Version cannot parse, such as "5" or "1.2.x", throws here;
                            // the only shown caller runs inside InitializeUpdatesClient's try,
                            // which logs the error.
                            szSynapseVersion = new Version(value);
                        }
                    }
                }
            }

            return szSynapseVersion;
        }

        /// <summary>
        /// Returns true only when a client exists and every listed device registers; with no
        /// client, the result starts false and stays false.
        /// </summary>
        public Boolean RegisterForUpdates(uint mode, IList<Contract.Common.Device> devices = null)
        {
            Boolean result = false;
            try
            {
                if (_client != null)
                {
                    _mode = mode;

                    result = true;
                }

                if (devices != null)
                {
                    foreach (var device in devices)
                    {
                        // The call sits left of && so every device is still attempted after a
                        // failure; for example, ok, fail, ok gives true, false, false.
                        result = RegisterDeviceForUpdates(device.Product_ID, device.Edition_ID, device.Vendor_ID) && result;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        private void PrepareForUpdate(object sender, PrepareForUpdateEventArgs e)
        {
            try
            {
                // The client's event arguments are not read, so subscribers always get a count of
                // 0.
                if (OnPrepareForUpdates != null)
                    OnPrepareForUpdates(new UpdatesEventArgs(0));
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
        }

        private void UpdatesAvailable(object sender, UpdatesAvailableEventArgs e)
        {
            try
            {
                // With no subscriber nothing happens, including the ShowUpdates call below, since
                // both sit inside this check.
                if (OnUpdatesAvailable != null)
                {
                    OnUpdatesAvailable(new UpdatesEventArgs(e.Updates.Count));

                    // ShowUpdates runs only if some item lists at least one module. For example,
                    // with three items, one of which has two modules, subscribers get 3 and the
                    // updates are shown, subject to ShowUpdates' own login, client and game
                    // checks.
                    if (e?.Updates?.Any(x => x?.Modules?.Count > 0) == true)
                    {
                        ShowUpdates();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
        }

        private void ModuleUninstallComplete(object sender, ModuleUninstallCompleteEventArgs e)
        {
            try
            {
                // Result is true only for InstallResult.Successful; every other result value maps
                // to false.
                if (OnUninstallationCompleted != null)
                    OnUninstallationCompleted(new InstallEventArgs(e.ModuleName,
                                                                   e.Result.Equals(InstallResult.Successful)));
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("{0}: {1}", ex.Message, MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// True only means a client exists and its CheckForUpdates call did not throw; this method
        /// returns no updates itself.
        /// </summary>
        public Boolean CheckForUpdates()
        {
            // Returns false while any process named IxtelinInstaller runs or the user is not
            // logged in.
            if (Process.GetProcessesByName("IxtelinInstaller").Length > 0 || _accounts?.IsLoggedInUser(false) == false)
            {
                _logger.Info("CheckForUpdates: LWI is running. abort...");
                return false;
            }

            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return false;
            }

            Boolean result = false;
            try
            {
                if (_client != null)
                {
                    _client.CheckForUpdates();

                    result = true;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        public Boolean CheckForCachedUpdates()
        {
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return false;
            }

            Boolean result = false;
            try
            {
                if (_client != null)
                {
                   // The returned list is not kept; true only reports that a client exists and the
                   // call completed. Use GetUpdates to read the items.
                   _client.GetUpdates();

                    result = true;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        public Boolean RegisterDeviceForUpdates(uint pid, uint eid, uint vid)
        {
            // The duplicate check runs before the login check, so a tracked PID logs at Debug and
            // returns false, which InitializeUpdatesClient reports as a failed registration.
            if (_registeredDevices.Contains(pid))
            {
                _logger.Debug(string.Format("{0} already registered for update.", pid));
                return false;
            }

            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return false;
            }

            Boolean result = false;

            try
            {
                if (_client != null)
                {
                    _logger.Info($"Registering device to UpdateClient. {pid} EID: {eid} VID: {vid}");
                    // The edition is narrowed to a byte: in an unchecked context, eid 0x101
                    // becomes 0x01; in a checked context the overflow throws and is caught below.
                    _client?.RegisterDevice(new IxtelinDevice(pid, (byte)eid, vid));
                    // The PID is recorded only after RegisterDevice returns, so a registration
                    // that throws leaves the list unchanged.
                    _registeredDevices.Add(pid);

                    result = true;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        public Boolean UnregisterDeviceForUpdates(uint pid, uint eid, uint vid)
        {
            // Only PIDs registered through this instance are unregistered here; devices from an
            // earlier session are removed directly in InitializeUpdatesClient instead.
            if (!_registeredDevices.Contains(pid))
            {
                _logger.Debug(string.Format("{0} is not registered for updates.", pid));
                return false;
            }

            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return false;
            }

            Boolean result = false;

            try
            {
                if (_client != null)
                {
                    IxtelinDevice device = null;

                    // The client-side lookup needs vendor, product and edition to match, while the
                    // local list matches on PID alone, so a mismatched edition leaves the PID
                    // tracked and returns false.
                    foreach (var reg in _client.GetRegisteredDevices())
                    {
                        if (reg.Vid == vid &&
                            reg.Pid == pid &&
                            reg.Edition == eid)
                        {
                            device = reg;
                            break;
                        }
                    }

                    if (device == null)
                    {
                        _logger.Error(String.Format("{0}: device not registered!", MethodBase.GetCurrentMethod().Name));
                        result = false;
                    }
                    else
                    {
                        _client.UnregisterDevice(device);
                        // Removes the PID's single entry; registration refuses duplicates, so no
                        // second copy can exist.
                        _registeredDevices.Remove(device.Pid);

                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns null when no user is logged in and an empty list when there is no client; if a
        /// conversion throws part-way, the items converted so far are returned.
        /// </summary>
        public IList<UpdateItemInfo> GetUpdates()
        {
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return null;
            }

            var items = new List<UpdateItemInfo>();

            try
            {
                if (_client != null)
                {
                    _client.GetUpdates().ForEach(i => 
                    {                        
                        items.Add(GetUpdateItemInfo(i));
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
            }

            return items;
        }

        /// <summary>
        /// Has no login check; it returns an empty list without a client and null once a client
        /// exists, so callers see both shapes.
        /// </summary>
        public IList<UpdateModuleInfo> GetInstalledModules()
        {
            IList<UpdateModuleInfo> modules = new List<UpdateModuleInfo>();

            try
            {
                if (_client != null)
                {
                    _logger.Error("Not yet supported in Natasha.");
                    modules = null;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                modules = null;
            }    

            return modules;
        }

        /// <summary>
        /// Returns null when not logged in or on any exception, an empty list with no client, and
        /// otherwise the project's optional modules, each converted by GetUpdateModuleInfo.
        /// </summary>
        public IList<UpdateModuleInfo> GetAdditionalModules()
        {
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return null;
            }

            IList<UpdateModuleInfo> modules = new List<UpdateModuleInfo>();

            try
            {
                if (_client != null)
                {  
                    _client.GetOptionalModules(BrisaRiaProperties.ProjectName).ForEach(m =>
                    {
                        modules.Add(GetUpdateModuleInfo(m));
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                modules = null;
            }    

            return modules;
        }

        public Boolean ShowUpdates()
        {
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return false;
            }

            Boolean result = false;

            try
            {
                if (_client != null)
                {
                    // The window opens only when the game manager reports no game running, and a
                    // null _gameManager also suppresses it; true is returned whenever a client
                    // exists, shown or not.
                    if (_gameManager?.IsGameRunning() == false)
                    {
                        _client.ShowUpdates();
                    }

                    result = true;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Picks a localized text from an XML fragment by the UI culture name, falling back to the
        /// element whose LCID is "1033"; returns an empty string on empty input, no match or any
        /// parse error.
        /// </summary>
        private string ParseLocalizedInfo(string xml)
        {
            string description = string.Empty;

            try
            {
                string languageKey;

                // language
                languageKey = Thread.CurrentThread.CurrentUICulture.Name;

                // For example, the culture "en-US" or an empty name becomes "en-EN", while "de-DE"
                // is used as is.
                if (string.IsNullOrEmpty(languageKey) || languageKey.Equals("en-US"))
                    languageKey = "en-EN";

                // parse
                if (string.IsNullOrEmpty(xml))
                    return description;

                // Elements() on the document yields its top-level elements, and those are the only
                // candidates searched.
                var element = XDocument.Parse(xml).Elements();

                if (element != null)
                {
                    // An element without a name attribute, or later without an LCID attribute,
                    // throws a NullReferenceException, which the catch turns into an empty string.
                    var d = element.FirstOrDefault(r => r.Attribute("name").Value == languageKey);

                    if (d == null)
                        d = element.FirstOrDefault(r => r.Attribute("LCID").Value == "1033");

                    if (d != null)
                    {
                        var value = d.Value;
                        if (!string.IsNullOrEmpty(value))
                            description = value;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("{0}: {1}", e.Message, MethodBase.GetCurrentMethod().Name));
                description = string.Empty;
            }

            return description;
        }

        private UpdateModuleInfo GetUpdateModuleInfo(UpdateModule module)
        {
            // The arguments are positional and must stay in the UpdateModuleInfo constructor's
            // parameter order.
            return new UpdateModuleInfo(module.DisplayName, 
                                        module.Description, 
                                        module.LocalizedDescription,
                                        module.DisplaySize, 
                                        module.ModuleVersion, 
                                        module.ReleaseNotes,
                                        module.IsVisible, 
                                        module.Mandatory, 
                                        module.DownloadUrl);
        }

        private UpdateItemInfo GetUpdateItemInfo(UpdateItem item)
        {
            var Modules = new List<UpdateModuleInfo>();
            // Each module goes through GetUpdateModuleInfo so that items and standalone modules
            // share one conversion.
            item.Modules.ForEach(m =>
            {
                Modules.Add(GetUpdateModuleInfo(m));
            });

            // These arguments are positional and must follow the UpdateItemInfo constructor's
            // parameter order.
            return new UpdateItemInfo(item.Name,
                                      item.IconPath,
                                      item.Description,
                                      item.CurrentVersion,
                                      item.Date,
                                      item.Size,
                                      item.DisplaySize,
                                      Modules);
        }
    }
}
