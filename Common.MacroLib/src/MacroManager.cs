/*
 * Routes macro storage and OTFM recording between a data resolver, a device resolver, connected
 * devices and UI callbacks. Writes go to the data resolver first and then to the device resolver.
 * RefreshMacroSettings replays all stored macros into the device resolver once per connect or
 * login cycle, gated by _bSendToDevice. OTFM is driven by events from the macro callback:
 * StartOTFMacro marks a device, RecordOTFCompletedEvent parks the recorded macro, and MapOTFMacro
 * or CancelOTFMacro consume it, with _lock guarding both tables. Those tables are keyed by
 * Device.GetHashCode, so two Device objects with equal hashes share one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Configurator;
using Common.DeviceDetection;
using Common.DeviceCallbacks;
using Common.Host;
using Common.Internal;
using Common.ForegroundWindowHandlerLib;
using Common.OTFMacoRecorderLib;
using Common.BrisaRia.Accounts;
using Common.TextBlockHandlerLib;
using Contract.Central;
using Contract.OnBoardMemLib;
using Contract.LightingEffectsLib;
using Common.LightingLib;
using Contract.Common;
using Contract.MacroLib;
using Contract.MappingsLib;
using Contract.UISettingsLib;
using Common.ProfileLib;

namespace Common.MacroLib
{
    public class MacroManager : IMacroManager
    {
        private readonly ITextLogger _logger;
        private readonly IDataMacroResolver _dataImpl;
        private readonly IDeviceMacroResolver _deviceImpl;
        /// <summary>
        /// Hash codes of devices that have started OTFM recording; every access to it in this class
        /// happens under _lock.
        /// </summary>
        private readonly List<int> _otfmDevices = new List<int>();
        private readonly IMacroCallback _macroCallback;
        private readonly IMappingsChangedCallback _mappingsChangedCallback;
        private readonly MacroEventDictionary _macroEvents;
        private readonly IDataFeatureResolver<UISettings> _uiSettingsResolver;
        private readonly IAccounts _accounts;
        private readonly IConfiguratorManager _manager;
        private readonly IFeatureManager _featureManager;
        private readonly IDeviceDetection _deviceManager;
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        private readonly IProcessExtensions _processExtensions;
        private readonly ITextBlockEventImpl _textBlockImpl;
        private readonly IGetForegroundWindowImpl _getForegroundWindowImpl;
        private readonly IForegroundWindowInfo _foregroundWindowInfo;
        private readonly IOTFMacroRecorderImpl _otfMacroRecorderImpl;
        private readonly IOTFMCallback _oftmCallback;
        private readonly IDataLightingResolver _dataLightingResolver;
        private readonly IEnumerable<IDataProfileResolver> _profileResolvers;

        /// <summary>
        /// Guards _otfmDevices and _otfMacros; every read and write of either table in this class
        /// takes this lock.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Recorded macros waiting to be mapped, keyed by device hash; filled by
        /// RecordOTFCompletedEvent and removed by MapOTFMacro, CancelOTFMacro or a null recording.
        /// </summary>
        private Dictionary<int, Macro> _otfMacros = new Dictionary<int, Macro>();
        /// <summary>
        /// True while the stored macros still have to be pushed to the device resolver; set back to
        /// true on logout and when the last device goes away, and cleared by RefreshMacroSettings.
        /// </summary>
        private volatile bool _bSendToDevice = true;
        private readonly IOnboardMemCallback _onboardMemCallback;

        public MacroManager(ITextLogger logger,
            IDataMacroResolver dataImpl,
            IDeviceMacroResolver deviceImpl,
            IMacroCallback macroCallback,
            IMappingsChangedCallback mappingsChangedCallback,
            IConfiguratorManager manager,
            IFeatureManager featureManager,
            MacroEventDictionary macroEvents,
            IEnumerable<IDataFeatureResolver<UISettings>> uiSettingsResolver,
            IDeviceDetection deviceManager, 
            IThreadSafeList<ConnectedDevice> devices,
            IProcessExtensions processExtensions,
            ITextBlockEventImpl textBlockImpl,
            IGetForegroundWindowImpl getForegroundWindowImpl,
            IForegroundWindowInfo foregroundWindowInfo,
            IOTFMacroRecorderImpl otfMacroRecorderImpl,
            IOnboardMemCallback onboardMemCallback,
            IOTFMCallback oftmCallback,
            IEnumerable<IDataLightingResolver> dataLightingResolvers,
            IEnumerable<IDataProfileResolver> profileResolvers,
            IAccounts account)
        {
            _logger = logger;
            _dataImpl = dataImpl;
            _macroCallback = macroCallback;
            _mappingsChangedCallback = mappingsChangedCallback;
            _deviceImpl = deviceImpl;
            _macroEvents = macroEvents;
            _processExtensions = processExtensions;
            _textBlockImpl = textBlockImpl;
            _getForegroundWindowImpl = getForegroundWindowImpl;
            _foregroundWindowInfo = foregroundWindowInfo;
            _otfMacroRecorderImpl = otfMacroRecorderImpl;
            _onboardMemCallback = onboardMemCallback;
            _oftmCallback = oftmCallback;
            _accounts = account;
            _manager = manager;
            _featureManager = featureManager;
            // Picks the lighting resolver with Id 0; if there is none the field stays null without
            // a log entry, and the OTFM lighting calls below rely on it.
            _dataLightingResolver = dataLightingResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _profileResolvers = profileResolvers;

            // Wires the OTFM lifecycle and macro playback events; the manager is registered as a
            // singleton, so these subscriptions are made once per container.
            _macroCallback.StartOTFEvent += StartOTFMacro;
            _macroCallback.StopOTFEvent += StopOTFMacro;
            _macroCallback.MapOTFEvent += MapOTFMacro;
            _macroCallback.CancelOTFEvent += CancelOTFMacro;
            _macroCallback.RecordOTFCompletedEvent += RecordOTFCompletedEvent;
            _macroCallback.ExecuteMacroEventEvent += ExecuteMacroEvent;
            _macroCallback.ExecuteMacroEventGuidEvent += ExecuteMacroEventGuidEvent;
            _macroCallback.ExecuteMacroEventGetForegroundWindowRectEvent += _macroCallback_ExecuteMacroEventGetForegroundWindowRectEvent;

            _uiSettingsResolver = uiSettingsResolver.FirstOrDefault(resolver => resolver.Id == 0);

            if (_uiSettingsResolver == null)
            {
                logger.Error("Data uiSettings resolver unavailable.");
            }

            // Account and device-detection events call RefreshMacroSettings or re-arm
            // _bSendToDevice, so macros are sent again after a logout or after every device is
            // gone.
            _accounts.OnCompletedPreLoadUserSettings += _accounts_OnCompletedPreLoadUserSettings;
            _accounts.LogoutComplete += _accounts_LogoutComplete;

            _deviceManager = deviceManager;
            _devices = devices;
            _deviceManager.PostDeviceAdded += _deviceManager_PostDeviceAdded;
            _deviceManager.PostDeviceRemoved += _deviceManager_PostDeviceRemoved;
        }

        /// <summary>
        /// Runs after user settings are preloaded and forces the refresh past the logged-in check;
        /// the device count, resolver and _bSendToDevice checks still apply.
        /// </summary>
        private void _accounts_OnCompletedPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            RefreshMacroSettings(bForce:true);
        }

        /// <summary>
        /// Logout re-arms the push so the next refresh sends all macros again.
        /// </summary>
        private void _accounts_LogoutComplete(LogoutAccountsEventArgs args)
        {
            _bSendToDevice = true;
        }

        private void _deviceManager_PostDeviceAdded(DeviceDetection_EventArgs args)
        {
            RefreshMacroSettings();
        }

        /// <summary>
        /// The push is re-armed only when the last device has gone; removing one of several devices
        /// leaves the flag unchanged.
        /// </summary>
        private void _deviceManager_PostDeviceRemoved(DeviceDetection_EventArgs args)
        {
            if (_devices != null)
            {
                if (_devices.Count <= 0)
                {
                    _bSendToDevice = true;
                }
            }
        }

        /// <summary>
        /// Copies every stored macro from the data resolver into the device resolver after
        /// checking, in order, that a device is connected, that the user is logged in (unless
        /// bForce), that both resolvers exist and that a push is still pending.
        /// </summary>
        private void RefreshMacroSettings(bool bForce = false)
        {
            if (_devices.Count <= 0)
            {
                _logger.Info("RefreshMacroSettings: No device connected. Skipping...");
                return;
            }
            if (!bForce)
            {
                if (_accounts?.IsLoggedInUser(false) == false)
                {
                    _logger.Error("RefreshMacroSettings: User not yet logged in.");
                    return;
                }
            }
            if (_dataImpl == null || _deviceImpl == null)
            {
                _logger.Error("RefreshMacroSettings: Macro data or device resolver is empty.");
                return;
            }
            if (_bSendToDevice == false)
            {
                _logger.Debug("RefreshMacroSettings: Macro already sent");
                return;
            }
            int count = _dataImpl.NumMacros();
            // Any single successful Add clears the pending flag. With 3 macros where only the
            // second is accepted, the push counts as done; if every Add fails, the flag stays true
            // and the next refresh retries all of them.
            for (int i = 0; i < count; ++i)
            {
                Macro macro = new Macro();
                // A fresh Macro is passed by ref for the resolver to fill; a false return is
                // logged and the loop moves on to the next index.
                bool bRet = _dataImpl.Get(i, ref macro);
                if (bRet)
                {
                    if (macro != null)
                    {
                        if (!_deviceImpl.Add(macro))
                        {
                            _logger.Error($"RefreshMacroSettings: Failed to add macro to device impl - Name: {macro.Name} Guid: ${macro.Guid}");
                        }
                        else
                        {
                            _bSendToDevice = false;
                        }
                    }
                }
                else
                {
                    _logger.Error($"RefreshMacroSettings: Failed to retrieve macro index {i}");
                }
            }
            // An empty store has nothing to send, so a count of 0 also marks the push as done;
            // otherwise a flag still true here means every Add failed.
            if (_bSendToDevice == true) 
            {
                if (count <= 0) 
                {
                    _bSendToDevice = false;
                }
            }
            if (_bSendToDevice == false)
            {
                _logger.Debug($"{count} macro/s sent to device.");
            }
        }


        /// <summary>
        /// Requires both resolvers. Execute runs only when CanExecute accepts this manager. The
        /// outcome is judged only by command.Error being null or empty, not by whether Execute ran.
        /// </summary>
        public bool ExecuteCommand<TResult>(IMacroCommand<TResult> command)
        {
            if (_dataImpl == null || _deviceImpl == null)
                return false;
            if (command.CanExecute(this) && _dataImpl != null)
                command.Execute(this);
            return String.IsNullOrEmpty(command.Error);
        }

        /// <summary>
        /// Looks the device up by its hash code, the same key StartOTFMacro stored.
        /// </summary>
        public bool IsDeviceInOFTM(Device device)
        {
            lock (_lock)
            {
                int hash_device = device.GetHashCode();
                bool result = _otfmDevices.Contains(hash_device);
                return result;
            }
        }

        // IDataMacroResolver
        public bool Add(Macro item)
        {
            // Writes to the data resolver and then to the device resolver. The device call sits
            // left of || so it always runs. The result is true if either one accepted the macro:
            // data true and device false still gives true.
            bool result = false;
            if (_dataImpl != null)
            {
                result = _dataImpl.Add(item);
            }

            if (_deviceImpl != null)
            {
                result = _deviceImpl.Add(item) || result;
            }

            return result;
        }

        public bool Delete(Macro item)
        {
            // Same pattern as Add: both resolvers are asked, and success from either one is
            // reported.
            bool result = false;
            if (_dataImpl != null)
            {
                result = _dataImpl.Delete(item);
            }

            if (_deviceImpl != null)
            {
                result = _deviceImpl.Delete(item) || result;
            }

            return result;
        }

        public bool DeleteAll()
        {
            // Clears both stores; true if either reported success.
            bool result = false;
            if (_dataImpl != null)
            {
                result = _dataImpl.DeleteAll();
            }

            if (_deviceImpl != null)
            {
                result = _deviceImpl.DeleteAll() || result;
            }

            return result;
        }

        // IMacroResolver
        public bool Get(ref Macro item)
        {
            // Reads, renames, export, shortcuts and new names are served by the data resolver
            // alone; without it these return false, or 0 for NumMacros.
            if (_dataImpl == null)
                return false;
            return _dataImpl.Get(ref item);
        }

        public bool Get(int index, ref Macro item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.Get(index, ref item);
        }

        public bool GetNameId(ref Macro item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.GetNameId(ref item);
        }

        public bool GetNameId(int index, ref Macro item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.GetNameId(index, ref item);
        }

        public int NumMacros()
        {
            if (_dataImpl == null)
                return 0;
            return _dataImpl.NumMacros();
        }

        public bool Rename(Macro item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.Rename(item);
        }

        public bool Set(Macro item)
        {
            // Updates both resolvers the same way Add does, then pushes the macro to every
            // connected device that has the OnBoardMem feature; errors from those per-device
            // commands are only logged and do not change the returned result.
            bool result = false;
            if (_dataImpl != null)
            {
                result = _dataImpl.Set(item);
            }

            if (_deviceImpl != null)
            {
                result = _deviceImpl.Set(item) || result;
            }

            foreach (ConnectedDevice cd in _devices.List)
            {
                if (_featureManager.HasFeature(cd.Device, OnBoardMem._id) == true)
                {
                    _logger.Debug($"Updating macro[{item.Name}, {item.Guid}] to device[{cd.Device.Product_ID}, {cd.Device.Handle}]");
                    UpdateMacroCommand command = new UpdateMacroCommand(_logger, cd.Device, item);
                    _manager.ExecuteCommand<OnBoardMem, bool>(command);
                    if (String.IsNullOrEmpty(command.Error) == false)
                    {
                        _logger.Error(command.Error);
                    }
                }
            }

            return result;
        }

        public Macro ImportMacro(string path)
        {
            // The imported macro is returned only if the device resolver also accepted it; with no
            // device resolver, or when it refuses, the result is null even if the data resolver
            // imported the macro.
            bool result = false;
            Macro item = null;
            if (_dataImpl != null)
            {
                item = _dataImpl.ImportMacro(path);
            }

            if (_deviceImpl != null && item != null)
            {
                result = _deviceImpl.Add(item);
            }

            if (result == false)
            {
                return null;
            }
            return item;
        }

        public List<Macro> ImportSynapse2Macro(string path)
        {
            // Returns whatever the data resolver imported; the device resolver's Add results are
            // ignored, and without a data resolver the list is empty.
            List<Macro> importedMacrosList = new List<Macro>();
            if (_dataImpl != null)
            {
                importedMacrosList = _dataImpl.ImportSynapse2Macro(path);
            }
            if (_deviceImpl != null && importedMacrosList.Count > 0)
            {
                foreach (Macro item in importedMacrosList)
                {
                    _deviceImpl.Add(item);
                }
            }
            return importedMacrosList;
        }

        public bool ExportMacro(Guid guid, string path)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.ExportMacro(guid, path);
        }

        // IMacroShortcut
        public bool SetMacroShortcut(MacroShortcut item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.SetMacroShortcut(item);
        }

        public bool GetMacroShortcut(ref MacroShortcut item)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.GetMacroShortcut(ref item);
        }

        // GetNewName
        public bool GetNewName(ref string itemName)
        {
            if (_dataImpl == null)
                return false;
            return _dataImpl.GetNewName(ref itemName);
        }

        /// <summary>
        /// Begins OTFM for a device: tells the recorder, records the device hash in _otfmDevices,
        /// then shows the default start lighting through the OTFM callback.
        /// </summary>
        public void StartOTFMacro(Device device)
        {
            _logger.Info("Received OTF start recording.");

            if (null != _otfMacroRecorderImpl)
                _otfMacroRecorderImpl.StartOTFMacro(device);

            lock (_lock)
            {
                int hash_device = device.GetHashCode();
                // The Contains check keeps a single entry per device hash even if a start arrives
                // twice.
                if (!_otfmDevices.Contains(hash_device))
                {
                    _otfmDevices.Add(hash_device);
                }
            }

            LightingEffects lightingEffects = new LightingEffects() { Device = device };
            // The lighting resolver fills the default start effects into the object passed by ref;
            // this needs _dataLightingResolver to have been found in the constructor.
            _dataLightingResolver.GetDefaultStartOTFMEffects(ref lightingEffects);

            // In advanced mode the serial is written into the device list, every layout position
            // key and every cell key of every region in every effect layer.
            if ("advanced" == lightingEffects.Mode)
            {
                // correct the serial number which is not provided from ixtelin map
                foreach (var dev in lightingEffects.Devices)
                {
                    dev.Serial_Number = device.Serial_Number;
                }
                foreach (var pair in lightingEffects.DeviceLayout.DevPositions)
                {
                    pair.Key.Serial_Number = device.Serial_Number;
                }
                foreach (var layer in lightingEffects.EffectLayers)
                {
                    foreach(var region in layer.Regions)
                    {
                        foreach(var cell in region.Cells)
                        {
                            cell.Key.Serial_Number = device.Serial_Number;
                        }
                    }
                }
            }

            if (null != _oftmCallback)
                _oftmCallback.StartOTFMLightingEffects(lightingEffects);
        }

        /// <summary>
        /// Ends recording and shows the default stop lighting. It leaves the device in _otfmDevices
        /// and any parked macro in _otfMacros, where MapOTFMacro looks for it.
        /// </summary>
        public void StopOTFMacro(Device device)
        {
            _logger.Info("Received OTF stop recording.");

            if (null != _otfMacroRecorderImpl)
                _otfMacroRecorderImpl.StopOTFMacro(device);

            LightingEffects lightingEffects = new LightingEffects() { Device = device };
            _dataLightingResolver.GetDefaultStopOTFMEffects(ref lightingEffects);
            if ("advanced" == lightingEffects.Mode)
            {
                // correct the serial number which is not provided from ixtelin map
                foreach (var dev in lightingEffects.Devices)
                {
                    dev.Serial_Number = device.Serial_Number;
                }
                foreach (var pair in lightingEffects.DeviceLayout.DevPositions)
                {
                    pair.Key.Serial_Number = device.Serial_Number;
                }
                foreach (var layer in lightingEffects.EffectLayers)
                {
                    foreach (var region in layer.Regions)
                    {
                        foreach (var cell in region.Cells)
                        {
                            cell.Key.Serial_Number = device.Serial_Number;
                        }
                    }
                }
            }

            if (null != _oftmCallback)
                _oftmCallback.StopOTFMLightingEffects(lightingEffects);
        }

        /// <summary>
        /// Turns the parked recording for a device into a key mapping. It stores the macro,
        /// rewrites the given mapping to play it once, restores the profile's lighting and applies
        /// the assignment through the configurator manager.
        /// </summary>
        private void MapOTFMacro(Device device, Mapping mapping)
        {
            _logger.Info("Received OTF map recording.");
            if (null == mapping)
            {
                _logger.Error("mapping is null.");
                return;
            }

            if (null == _profileResolvers)
            {
                _logger.Error("_profileResolvers is null.");
                return;
            }

            // Prefers the profile resolver whose Id equals the device's Product_ID and falls back
            // to the one with Id 0.
            IDataProfileResolver profileResolver
                = _profileResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID);
            if (null == profileResolver)
            {
                profileResolver = _profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            }

            IDataProfileResolver resolver_pf = profileResolver;
            if (null == resolver_pf)
            {
                _logger.Error("profileResolver is null.");
                return;
            }

            Profile profile_otfm = new Profile() { Device = device };
            // When the profile cannot be read, nothing further happens and any parked macro stays
            // in _otfMacros.
            if (resolver_pf.Get(ref profile_otfm)) // acquire profile id
            {
                Macro macro = null;
                // The macro is read under the lock but named and stored outside it; its entry is
                // removed only at the end, after the mapping attempt.
                lock (_lock)
                {
                    int hash_device = device.GetHashCode();
                    if (!_otfMacros.ContainsKey(hash_device))
                    {
                        _logger.Error("Cannot find macro.");
                        return;
                    }

                    macro = _otfMacros[hash_device];
                }

                string itemName = "";
                // The name comes from GetNewName; Add then writes the macro to both the data and
                // the device resolvers.
                GetNewName(ref itemName);
                macro.Name = itemName;
                Add(macro);

                _logger.Info($"Macro name: {macro.Name}");

                // The caller's mapping object is changed in place into a macro mapping that plays
                // the macro once, with RepeatCount 0.
                mapping.IsDefault = false;
                mapping.MappingGroup = MappingGroup.Macro;
                mapping.MacroGroup = new MacroGroup();
                mapping.MacroGroup.Id = macro.Guid;
                mapping.MacroGroup.MacroPlaybackOption = MacroPlaybackOption.Once;
                mapping.MacroGroup.RepeatCount = 0;

                Mappings mappings_otfm = new Mappings() { Device = device, Profile = profile_otfm };
                mappings_otfm.MappingList.Add(mapping);

                // bring back to pre-otfm lighting effects
                LightingEffects otfm_effect = new LightingEffects() { Device = mappings_otfm.Device };
                // The lighting query is seeded with this profile and device before Get fills it by
                // ref.
                otfm_effect.Profiles.Add(mappings_otfm.Profile);
                otfm_effect.Devices.Add(mappings_otfm.Device);
                _dataLightingResolver.Get(ref otfm_effect);
                // Device is assigned again after Get, so the cancel callback receives this device
                // whatever Get left in that property.
                otfm_effect.Device = mappings_otfm.Device;
                if (null != _oftmCallback)
                    _oftmCallback.CancelOTFMLightingEffects(otfm_effect);

                // The key assignment goes through the configurator manager; the mappings-changed
                // callback fires only when the command reports no error.
                MacroKeyAssignmentCommand command = new MacroKeyAssignmentCommand(_logger, mappings_otfm);
                _manager.ExecuteCommand<Mappings, bool>(command);
                if (String.IsNullOrEmpty(command.Error) == false)
                {
                    _logger.Error(command.Error);
                }
                else
                {                    
                    // callback to ui to update lighting key assignment --->
                    if (_mappingsChangedCallback != null)
                        _mappingsChangedCallback.MappingsChanged(mappings_otfm);
                    // callback to ui to update lighting key assignment <---
                }              
                
                // The parked macro is removed whether or not the assignment succeeded, so the same
                // recording is not mapped a second time.
                lock (_lock)
                {
                    int hash_device = device.GetHashCode();
                    _otfMacros.Remove(hash_device);
                }
            }
        }

        /// <summary>
        /// Aborts OTFM: tells the recorder, restores the profile lighting and drops the device from
        /// both OTFM tables; if no profile resolver or profile is found, both tables are left
        /// unchanged.
        /// </summary>
        public void CancelOTFMacro(Device device)
        {
            _logger.Info("Received OTF cancel recording.");

            if (null != _otfMacroRecorderImpl)
                _otfMacroRecorderImpl.CancelOTFMacro(device);

            if (null == _profileResolvers)
            {
                _logger.Error("_profileResolvers is null.");
                return;
            }

            // Same resolver choice as MapOTFMacro: a Product_ID match first, then Id 0.
            IDataProfileResolver profileResolver
                = _profileResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID);
            if (null == profileResolver)
            {
                profileResolver = _profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            }

            IDataProfileResolver resolver_pf = profileResolver;
            if (null == resolver_pf)
            {
                _logger.Error("profileResolver is null.");
                return;
            }

            Profile profile_otfm = new Profile() { Device = device };
            if (resolver_pf.Get(ref profile_otfm)) // acquire profile id
            {
                LightingEffects otfm_effect = new LightingEffects() { Device = device };
                otfm_effect.Profiles.Add(profile_otfm);
                otfm_effect.Devices.Add(device);
                _dataLightingResolver.Get(ref otfm_effect);
                otfm_effect.Device = device;
                if (null != _oftmCallback)
                    _oftmCallback.CancelOTFMLightingEffects(otfm_effect);

                lock (_lock)
                {
                    int hash_device = device.GetHashCode();
                    if (_otfmDevices.Contains(hash_device))
                    {
                        _otfmDevices.Remove(hash_device);
                    }
                    if (_otfMacros.ContainsKey(hash_device))
                    {
                        _otfMacros.Remove(hash_device);
                    }
                }
            }
        }

        /// <summary>
        /// Parks the finished recording for MapOTFMacro. A later recording for the same device hash
        /// replaces the earlier one, and a null macro discards whatever is parked.
        /// </summary>
        private void RecordOTFCompletedEvent(Device device, Macro macro)
        {
            if (null == macro)
            {
                lock (_lock)
                {
                    int hash_device = device.GetHashCode();
                    if (_otfMacros.ContainsKey(hash_device))
                    {
                        _otfMacros.Remove(hash_device);
                    }
                }
                return;
            }

            if (null == device)
            {
                return;
            }

            _logger.Info("Received OTF recording completed.");
            lock (_lock)
            {
                int hash_device = device.GetHashCode();
                _otfMacros[hash_device] = macro;
            }
        }

        /// <summary>
        /// Blocks the calling thread for the event's Delay in milliseconds, then sends its text or
        /// launches its command; other types are only logged.
        /// </summary>
        public void ExecuteMacroEvent(MacroEvent macroEvent)
        {
            Thread.Sleep((int)macroEvent.Delay);

            switch (macroEvent.Type)
            {
                case (uint)MacroEventType.Text: // send text
                    SendText(macroEvent.Text.Text);
                    break;
                case (uint)MacroEventType.Command: // execute cmd
                    ExecuteCmd(macroEvent.Command.Command);
                    break;
                default:
                    _logger.Warn($"Unsupport macro event: {macroEvent}");
                    break;
            }
        }

        /// <summary>
        /// Looks the event up in MacroEventDictionary by Guid, and an unknown Guid does nothing.
        /// For the command type, the stored Text is used as the command line.
        /// </summary>
        private void ExecuteMacroEventGuidEvent(Guid guid)
        {
            MacroEventData macroEvent = new MacroEventData();
            bool bRet = _macroEvents.GetMacroEventData(guid, ref macroEvent);
            if(bRet == true)
            {
                Thread.Sleep((int)macroEvent.Delay);
                switch (macroEvent.MacroEventType)
                {
                    case (int)MacroEventType.Text: // send text
                        SendText(macroEvent.Text);
                        break;
                    case (int)MacroEventType.Command: // execute cmd
                        ExecuteCmd(macroEvent.Text);
                        break;
                    default:
                        _logger.Warn($"Unsupport macro event: {guid}");
                        break;
                }
            }            
        }


        /// <summary>
        /// Asks for the foreground window rectangle and spins up to 5000 ms for HasCompleted to
        /// become true; on timeout the ref arguments keep the values the caller passed in.
        /// </summary>
        void _macroCallback_ExecuteMacroEventGetForegroundWindowRectEvent(ref int left, ref int top, ref int right, ref int bottom, ref int cx_screen, ref int cy_screen)
        {
            // Resetting first stops a true flag left over from an earlier request from ending the
            // wait at once.
            _foregroundWindowInfo.HasCompleted = false;

            if (null != _getForegroundWindowImpl)
                _getForegroundWindowImpl.GetForegroundWindowRect();

            if (SpinWait.SpinUntil(() =>
                {
                    return _foregroundWindowInfo.HasCompleted;
                }, 5000))
            {
                left = _foregroundWindowInfo.Left;
                top = _foregroundWindowInfo.Top;
                right = _foregroundWindowInfo.Right;
                bottom = _foregroundWindowInfo.Bottom;
                cx_screen = _foregroundWindowInfo.CX_Screen;
                cy_screen = _foregroundWindowInfo.CY_Screen;
            }
        }

        /// <summary>
        /// Waits 100 ms after each send, even when no text block implementation exists, so
        /// back-to-back text events are spaced apart.
        /// </summary>
        private void SendText(string text)
        {
            if (null != _textBlockImpl)
                 _textBlockImpl.SendText(text);
            Thread.Sleep(100);
        }

        /// <summary>
        /// The command string is appended after cmd.exe's start and run as the current user, so cmd
        /// reads it as a start command line.
        /// </summary>
        private void ExecuteCmd(string command)
        {
            _processExtensions.StartProcessAsCurrentUser("cmd.exe", "/c start " + command, null, false);
        }

        /// <summary>
        /// UI settings calls go to the resolver with Id 0; when it is missing they log an error and
        /// return false.
        /// </summary>
        public bool Add(ref UISettings item)
        {
            if (_uiSettingsResolver != null)
                return _uiSettingsResolver.Add(ref item);
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        public bool Delete(UISettings item)
        {
            if (_uiSettingsResolver != null)
                return _uiSettingsResolver.Delete(item);
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        public bool Get(ref UISettings item)
        {
            if (_uiSettingsResolver != null)
            {
                return _uiSettingsResolver.Get(ref item);
            }

            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        public bool Set(UISettings item)
        {
            if (_uiSettingsResolver != null)
                return _uiSettingsResolver.Set(item);
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }
    } 
}
