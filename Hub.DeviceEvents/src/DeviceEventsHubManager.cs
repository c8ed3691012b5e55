/*
 * Relays device and system notifications to every connected SignalR client of the device events
 * hub. The constructor subscribes one handler to each event of the injected callback objects. Most
 * handlers then do the same three things: log the event, turn the numeric device handle into a
 * copied device description through GetDevice, and broadcast a named client method with that
 * description and the event values. The hub context that carries every broadcast is only obtained
 * in OnConnected, so events raised before the first client connects are logged and then dropped.
 * The client list is kept up to date by the connection methods, but it is only used for the counts
 * written to the log.
 */
using System;
using System.Linq;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Internal;
using Microsoft.AspNet.SignalR;
// ReSharper disable RedundantDefaultMemberInitializer
namespace Hub.DeviceEvents
{
    /// <summary>
    /// The On* connection methods keep the client list and the hub context current, and every other
    /// public or private void method is an event handler wired up in the constructor. All
    /// broadcasts go to Clients.All, so no handler targets a single connection.
    /// </summary>
    public class DeviceEventsHubManager : IHubManager<DeviceEventsHubManager>
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Stays null until OnConnected runs. Every broadcast reads it with ?., so until a client
        /// has connected a handler only logs and sends nothing.
        /// </summary>
        private IHubContext _context = null;
        /// <summary>
        /// Only changed by the connection methods and only read for Count in the log messages.
        /// Broadcasting does not consult it, because every send goes to Clients.All.
        /// </summary>
        private readonly IThreadSafeList<DeviceEventsClient> _clients;
        /// <summary>
        /// This class only reads this shared list, through GetDevice, to look up the device that
        /// belongs to an event's handle.
        /// </summary>
        private readonly IThreadSafeList<ConnectedDevice> _devices;
        private readonly IAudioVolumeCallback _audioVolumeCallback;
        private readonly IDPICallback _dpiCallback;
        private readonly IInterDeviceDPICallback _interDeviceDPICallback;
        private readonly IProfileCallback _profileCallback;
        private readonly ILightPacCallback _lightPacCallback;
        private readonly IKeymapSwitchCallback _keymapCallback;
        private readonly ISensorCalibrationCallback _sensorCallback;
        private readonly IGameModeCallback _gameModeCallback;
        private readonly IBrightnessCallback _brightnessCallback;
        private readonly IPowerManagementCallback _powerManagementCallback;
        private readonly IOnboardMemCallback _onboardMemCallback;
        private readonly IHardwareModuleCallback _hardwareModuleCallback;
        private readonly IMappingsChangedCallback _mappingsChangedCallback;
        private readonly IPowerSwitchCallback _powerSwitchCallback;
        private readonly IPowerSourceCallback _powerSourceCallback;
        private readonly IAudioInputSourceCallback _audioInputSourceCallback;
        private readonly IAudioEqualizerCallback _audioEqualizerCallback;
        private readonly Common.Host.ISystemEvents _systemEvents;
        private readonly IFanForcedAutoCallback _fanForcedAutoCallback;
        private readonly IDisplayChangedCallback _displayChangedCallback;

        /// <summary>
        /// All fields are assigned before any handler is subscribed. A callback that fires on
        /// another thread while the constructor is still running therefore finds the logger, the
        /// lists and the other dependencies already set. Nothing in this class removes these
        /// subscriptions, so each callback object keeps this manager reachable for as long as the
        /// callback itself lives.
        /// </summary>
        public DeviceEventsHubManager(
            ITextLogger logger,
            IThreadSafeList<DeviceEventsClient> clients,
            IThreadSafeList<ConnectedDevice> devices,
            IAudioVolumeCallback audioVolumeCallback,
            IDPICallback dpiCallback,
            IInterDeviceDPICallback interDeviceDPICallback,
            IProfileCallback profileCallback,
            ILightPacCallback lightPacCallback,
            IKeymapSwitchCallback keymapCallback,
            ISensorCalibrationCallback sensorCallback,
            IGameModeCallback gameModeCallback,
            IBrightnessCallback brightnessCallback,
            IPowerManagementCallback powerManagementCallback,
            IOnboardMemCallback onboardMemCallback,
            IHardwareModuleCallback hardwareModuleCallback,
            IMappingsChangedCallback mappingsChangedCallback,
            IPowerSwitchCallback powerSwitchCallback,
            IPowerSourceCallback powerSourceCallback,
            IAudioInputSourceCallback audioInputSourceCallback,
            IAudioEqualizerCallback audioEqualizerCallback,
            Common.Host.ISystemEvents systemEvents,
            IFanForcedAutoCallback fanForcedAutoCallback,
            IDisplayChangedCallback displayChangedCallback)
        {
            _logger = logger;
            _clients = clients;
            _devices = devices;
            _audioVolumeCallback = audioVolumeCallback;
            _dpiCallback = dpiCallback;
            _interDeviceDPICallback = interDeviceDPICallback;
            _profileCallback = profileCallback;
            _lightPacCallback = lightPacCallback;
            _keymapCallback = keymapCallback;
            _sensorCallback = sensorCallback;
            _gameModeCallback = gameModeCallback;
            _brightnessCallback = brightnessCallback;
            _powerManagementCallback = powerManagementCallback;
            _onboardMemCallback = onboardMemCallback;
            _hardwareModuleCallback = hardwareModuleCallback;
            _mappingsChangedCallback = mappingsChangedCallback;
            _powerSwitchCallback = powerSwitchCallback;
            _powerSourceCallback = powerSourceCallback;
            _audioInputSourceCallback = audioInputSourceCallback;
            _audioEqualizerCallback = audioEqualizerCallback;
            _systemEvents = systemEvents;
            _fanForcedAutoCallback = fanForcedAutoCallback;
            _displayChangedCallback = displayChangedCallback;
            // The audio callback's six events each map to one handler here, and the handler names
            // follow the event names as they are spelled.
            _audioVolumeCallback.MicrohoneVolumeSREvent += MicrohoneVolume;
            _audioVolumeCallback.MicrophoneMuteSREvent += MicrophoneMute;
            _audioVolumeCallback.SpeakerVolumeSREvent += SpeakerVolume;
            _audioVolumeCallback.SpeakerMuteSREvent += SpeakerVolumeMute;
            _audioVolumeCallback.SpeakerChannelVolumeSREvent += SpeakerChannelVolume;
            _audioVolumeCallback.DolbyStateChangedSREvent += DolbyStateChanged;
            // DPIChange and DPIClutch are separate handlers, but both broadcast the same client
            // method, OnDPIChange. Clients therefore see a clutch the same way as an ordinary DPI
            // change.
            _dpiCallback.DPIChangeSREvent += DPIChange;
            _dpiCallback.DPIClutchSREvent += DPIClutch;
            _dpiCallback.DPIStageSwitchSREvent += DPIStageSwitch;
            // The inter-device DPI events reuse the DPIChange and DPIStageSwitch handlers, so
            // clients cannot tell from the message which of the two callbacks raised it.
            _interDeviceDPICallback.InterDeviceDPIChangeEvent += DPIChange;
            _interDeviceDPICallback.InterDeviceDPIStageSwitchEvent += DPIStageSwitch;
            _profileCallback.ProfileSwitchSREvent += ProfileSwitch;
            _lightPacCallback.LightPacSwitchSREvent += LightPacSwitchEvent;
            _keymapCallback.KeymapSwitchSREvent += KeymapSwitchEvent;
            _sensorCallback.CalibrationStatusChangeSREvent += CalibrationStatusChange;
            _gameModeCallback.GameModeStateChangedSREvent += GameModeStateChangedEvent;
            _brightnessCallback.BrightnessChangeSREvent += BrightnessChangeEvent;
            _powerManagementCallback.PowerStateChangedEventSR += PowerStateChangedEvent;
            // The onboard memory callback has fifteen events, each with its own handler. Each
            // handler forwards the handle's device together with the event's own arguments.
            _onboardMemCallback.OnEventSetProfile += OBMEventSetProfile;
            _onboardMemCallback.OnEventRenameProfile += OBMEventRenameProfile;
            _onboardMemCallback.OnEventDuplicateProfile += OBMEventDuplicateProfile;
            _onboardMemCallback.OnEventAddProfile += OBMEventAddProfile;
            _onboardMemCallback.OnEventDeleteProfile += OBMEventDeleteProfile;
            _onboardMemCallback.OnEventSetDpi += OBMEventSetDpi;
            _onboardMemCallback.OnEventSetDpiStages += OBMEventSetDpiStages;
            _onboardMemCallback.OnEventSetLedBrightness += OBMEventSetLedBrightness;
            _onboardMemCallback.OnEventSetMappings += OBMEventSetMappings;
            _onboardMemCallback.OnEventAddMacro += OBMEventAddMacro;
            _onboardMemCallback.OnEventRemoveMacro += OBMEventRemoveMacro;
            _onboardMemCallback.OnEventReset += OBMEventReset;
            _onboardMemCallback.OnEventImportProfileStarted += OBMEventImportProfileStarted;
            _onboardMemCallback.OnEventImportProfileCompleted += OBMEventImportProfileCompleted;
            _onboardMemCallback.OnEventUpdateMacroStarted += OBMOnEventUpdateMacroStarted;
            _onboardMemCallback.OnEventUpdateMacroCompleted += OBMOnEventUpdateMacroCompleted;
            _onboardMemCallback.OnEventUpdateMacroFailed += OBMOnEventUpdateMacroFailed;
            _hardwareModuleCallback.OnEventHardwareModuleChanged += EventHardwareModuleChanged;
            _mappingsChangedCallback.OnEventMappingsChanged += EventMappingsChanged;
            _powerSwitchCallback.PowerSwitchStateChangedEventSR += PowerSwitchStateChanged;
            _powerSourceCallback.PowerSourceStateChangedEventSR += PowerSourceStateChanged;
            _audioInputSourceCallback.AudioInputSouceChangedSREvent += AudioInputSouceChanged;
            _audioEqualizerCallback.AudioEqualizerChangedSREvent += AudioEqualizerChanged;
            // The handler for the system power event does not use the mode it is given. It reads
            // the current power line status and sends that to clients instead.
            _systemEvents.OnPowerStatusChangedEventSR += _systemEvents_OnPowerStatusChangedEventSR;
            _fanForcedAutoCallback.FanForcedAutoChangedEventSR += _fanForcedAutoCallback_FanForcedAutoChangedEventSR;
            _displayChangedCallback.DisplayChangedEventSR += _displayChangedCallback_DisplayChangedEventSR;
        }

        // because we get a ref to the device that could be deleted
        private Contract.Common.Device GetDevice(long handle)
        {
            // The lookup matches on Device.Handle and takes the first match. If two entries share
            // a handle, only the first one is ever reported.
            var device = _devices.List.FirstOrDefault(x => x.Device.Handle == handle);
            // The result is never null. If the device is found, a new Contract.Common.Device is
            // built from it. If not, for example for handle 42 after that device has been removed
            // from the list, an empty default Device is returned and the event is still broadcast
            // with it.
            return device != null ? new Contract.Common.Device(device.Device) : new Contract.Common.Device();
        }

        public void LightPacSwitchEvent(Guid guid)
        {
            // This event carries no handle, so there is no device lookup and only the guid reaches
            // clients. If _clients were null, the ?. would leave the count blank in the message.
            _logger.Debug($"LightPacSwitchEvent: Sending guid:{guid} {_clients?.Count} client/s.");
            // Clients.All is SignalR's dynamic proxy. The method name is sent as a string and only
            // resolved on the client side, so renaming any On* call here silently stops the
            // matching client handler from firing.
            _context?.Clients.All.OnLightPacSwitch(guid);
        }

        public void BrightnessChangeEvent(long handle, uint value)
        {
            _logger.Debug($"BrightnessChangeEvent: Sending handle:{handle} value:{value} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            // The value is forwarded unchanged. The handler has no null check on the device
            // because GetDevice always returns an object.
            _context?.Clients.All.OnBrightnessChanged(device, value);
        }

        public void PowerStateChangedEvent(long handle, bool state)
        {
            _logger.Debug($"PowerStateChangedEvent: Sending handle:{handle} state:{state} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            // The state flag is forwarded as-is to OnDevicePowerStateChanged. This is separate
            // from the system-wide power status that _systemEvents_OnPowerStatusChangedEventSR
            // sends.
            _context?.Clients.All.OnDevicePowerStateChanged(device, state);
        }

        public void GameModeStateChangedEvent(long handle, bool bOn)
        {
            _logger.Debug($"GameModeStateChangedEvent: Sending handle:{handle} state:{bOn} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnGameModeStateChanged(device, bOn);
        }

        public void CalibrationStatusChange(long handle, Contract.SensorCalibrationLib.CalibrationStatus status, object data)
        {
            _logger.Debug($"CalibrationStatusChange: Sending handle:{handle} status:{status} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // Only the handle and status are broadcast. The extra data argument from the sensor
            // callback is not passed to clients.
            _context?.Clients.All.OnCalibrationStatusChange(device, status);
        }
        public void ProfileSwitch(long handle, Guid guid)
        {
            _logger.Debug($"ProfileSwitch: Sending handle:{handle} guid:{guid} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnProfileSwitch(device, guid);
        }

        public void KeymapSwitchEvent(long handle, Guid guid)
        {
            _logger.Debug($"KeymapSwitchEvent: Sending handle:{handle} guid:{guid} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnKeymapSwitch(device, guid);
        }

        public void DPIStageSwitch(long handle, int index, uint x, uint y)
        {
            _logger.Debug($"DPIStageSwitch: Sending index: handle:{handle} index:{index} x:{x} y:{y} to all clients.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // The stage index and the x and y DPI values go to clients exactly as the callback
            // reported them, with no range check.
            _context?.Clients.All.OnDPIStageSwitch(device, index, x, y);
        }

        public void DPIClutch(long handle, uint x, uint y)
        {
            _logger.Debug($"DPIClutch: Sending handle:{handle} x:{x} y:{y} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // A clutch is broadcast through OnDPIChange, so clients update the same DPI display
            // they use for a normal change.
            _context?.Clients.All.OnDPIChange(device, x, y);
        }

        public void DPIChange(long handle, uint x, uint y)
        {
            _logger.Debug($"DPIChange: Sending handle:{handle} x:{x} y:{y} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnDPIChange(device, x, y);
        }

        public void SpeakerVolumeMute(long handle, bool IsMuted)
        {
            _logger.Debug($"SpeakerVolumeMute: Sending handle:{handle} muted:{IsMuted} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // Each audio handler sends its own client method, and the value or flag is passed
            // through unchanged.
            _context?.Clients.All.OnSpeakerVolumeMute(device, IsMuted);
        }

        public void SpeakerVolume(long handle, int volume)
        {
            _logger.Debug($"SpeakerVolume: Sending handle:{handle} volume:{volume} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnSpeakerVolume(device, volume);
        }

        public void MicrophoneMute(long handle, bool IsMuted)
        {
            _logger.Debug($"MicrophoneMute: Sending handle:{handle} muted:{IsMuted} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            _context?.Clients.All.OnMicrophoneMute(device, IsMuted);
        }

        public void MicrohoneVolume(long handle, int volume)
        {
            _logger.Debug($"MicrohoneVolume: Sending handle:{handle} volume:{volume} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // The client method keeps the same spelling as the handler, OnMicrohoneVolume, so
            // client code must register it under exactly that name.
            _context?.Clients.All.OnMicrohoneVolume(device, volume);
        }

        public void SpeakerChannelVolume(long handle, string ID, int volume)
        {
            _logger.Debug($"SpeakerChannelVolume: Sending handle:{handle} id:{ID} volume:{volume} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // The ID string is passed through untouched so that clients can tell which speaker
            // channel the volume belongs to.
            _context?.Clients.All.OnSpeakerChannelVolume(device, ID, volume);
        }

        public void DolbyStateChanged(long handle, bool state)
        {
            _logger.Debug($"DolbyStateChanged: Sending handle:{handle} state:{state} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            if (device == null)
                return;
            // The state flag is forwarded as-is for the handle's device.
            _context?.Clients.All.OnDolbyStateChanged(device, state);
        }

        public void OBMEventSetProfile(long handle, Guid guid, bool success)
        {
            // From here on, the onboard memory handlers leave the client count out of the log.
            // They forward the success flag so clients can react to both successful and failed
            // operations.
            _logger.Debug($"OBMEventSetProfile: Sending handle:{handle} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventSetProfile(device, guid, success);
        }

        public void OBMEventRenameProfile(long handle, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventRenameProfile: Sending handle:{handle} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventRenameProfile(device, guid, success);
        }

        public void OBMEventDuplicateProfile(long handle, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventDuplicateProfile: Sending handle:{handle} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventDuplicateProfile(device, guid, success);
        }

        public void OBMEventAddProfile(long handle, int index, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventAddProfile: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            // The index and guid are sent together, so clients get both the slot position and the
            // profile identity of the added profile.
            _context?.Clients.All.OnEventAddProfile(device, index, guid, success);
        }

        public void OBMEventDeleteProfile(long handle, int index, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventDeleteProfile: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventDeleteProfile(device, index, guid, success);
        }

        public void OBMEventSetDpi(long handle, int index, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventSetDpi: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventSetDpi(device, index, guid, success);
        }

        public void OBMEventSetDpiStages(long handle, int index, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventSetDpiStages: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventSetDpiStages(device, index, guid, success);
        }

        /// <summary>
        /// Being private does not stop this handler from firing, because the constructor subscribes
        /// it as a delegate from inside the class. The same holds for the other private handlers
        /// below.
        /// </summary>
        private void OBMEventSetLedBrightness(long handle, int index, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventSetLedBrightness: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventSetLedBrightness(device, index, guid, success);
        }

        /// <summary>
        /// The mappings object is broadcast but not logged, so the debug line shows only the
        /// handle, index, guid and result.
        /// </summary>
        public void OBMEventSetMappings(long handle, int index, Guid guid, Contract.MappingsLib.Mappings mappings, bool success)
        {
            _logger.Debug($"OBMEventSetMappings: Sending handle:{handle} index:{index} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventSetMappings(device, index, guid, mappings, success);
        }

        public void OBMEventAddMacro(long handle, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventAddMacro: Sending handle:{handle} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventAddMacro(device, guid, success);
        }

        public void OBMEventRemoveMacro(long handle, Guid guid, bool success)
        {
            _logger.Debug($"OBMEventRemoveMacro: Sending handle:{handle} guid:{guid} success:{success}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventRemoveMacro(device, guid, success);
        }

        public void OBMEventReset(long handle, bool success)
        {
            _logger.Debug($"OBMEventReset: Sending handle:{handle} success:{success}.");
            var device = this.GetDevice(handle);
            // The client method name, OnEventResetOnboardMem, differs from the handler's name. A
            // search for one will not find the other.
            _context?.Clients.All.OnEventResetOnboardMem(device, success);
        }

        public void OBMEventImportProfileStarted(long handle, Guid guid)
        {
            _logger.Debug($"OBMEventImportProfileStarted: Sending handle:{handle} guid:{guid}.");
            var device = this.GetDevice(handle);
            // Profile import is reported as a started event and a completed event. This callback
            // offers no separate failure event for it.
            _context?.Clients.All.OnEventImportProfileStarted(device, guid);
        }

        public void OBMEventImportProfileCompleted(long handle, Guid guid)
        {
            _logger.Debug($"OBMEventImportProfileCompleted: Sending handle:{handle} guid:{guid}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventImportProfileCompleted(device, guid);
        }

        private void OBMOnEventUpdateMacroStarted(long handle, Guid guid)
        {
            _logger.Debug($"OBMOnEventUpdateMacroStarted: Sending handle:{handle} guid:{guid}.");
            var device = this.GetDevice(handle);
            // Macro updates are reported in three stages: started, completed and failed. Clients
            // receive each one as its own method.
            _context?.Clients.All.OnEventUpdateMacroStarted(device, guid);
        }

        private void OBMOnEventUpdateMacroCompleted(long handle, Guid guid)
        {
            _logger.Debug($"OBMOnEventUpdateMacroCompleted: Sending handle:{handle} guid:{guid}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventUpdateMacroCompleted(device, guid);
        }

        private void OBMOnEventUpdateMacroFailed(long handle, Guid guid)
        {
            _logger.Debug($"OBMOnEventUpdateMacroFailed: Sending handle:{handle} guid:{guid}.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnEventUpdateMacroFailed(device, guid);
        }

        public void EventHardwareModuleChanged(long handle, int module)
        {
            _logger.Debug($"EventHardwareModuleChanged: Sending handle:{handle} module:{module}.");
            var device = this.GetDevice(handle);
            // The module number is forwarded without interpretation.
            _context?.Clients.All.OnEventHardwareModuleChanged(device, module);
        }

        public void EventMappingsChanged(Contract.MappingsLib.Mappings mappings)
        {
            // The mappings are written into the log through their string conversion.
            _logger.Debug($"EventMappingsChanged: Sending mappings:{mappings}.");
            // This event carries no handle, so the broadcast contains only the mappings and no
            // device.
            _context?.Clients.All.OnEventMappingsChanged(mappings);
        }

        public void PowerSourceStateChanged(long handle, bool state)
        {
            _logger.Debug($"PowerSourceStateChanged: Sending handle:{handle} state:{state} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            // The power source and power switch handlers match the power state handler but use
            // their own client methods.
            _context?.Clients.All.OnDevicePowerSourceStateChanged(device, state);
        }

        public void PowerSwitchStateChanged(long handle, bool state)
        {
            _logger.Debug($"PowerSwitchStateChanged: Sending handle:{handle} state:{state} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            _context?.Clients.All.OnDevicePowerSwitchStateChanged(device, state);
        }

        public void AudioInputSouceChanged(long handle, Contract.Audio.InputSourceLib.InputSourceMode mode)
        {
            _logger.Debug($"AudioInputSouceChanged: Sending handle:{handle} mode:{mode} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            // The mode enum value is forwarded unchanged.
            _context?.Clients.All.OnAudioInputSourceChanged(device, mode);
        }

        public void AudioEqualizerChanged(long handle)
        {
            _logger.Debug($"AudioEqualizerChanged: Sending handle:{handle} client/s.");
            var device = this.GetDevice(handle);
            // Only the device is sent. The message tells clients which device's equalizer changed
            // but carries no equalizer values.
            _context?.Clients.All.OnAudioEqualizerChanged(device);
        }

        public void OnConnected(string connectionid)
        {
            // The hub context is fetched from SignalR's global connection manager on every
            // connection, and that is the only place it is assigned. OnReconnected does not set
            // it.
            _context = GlobalHost.ConnectionManager.GetHubContext<DeviceEventsHub>();
            // Each connection is recorded as a new DeviceEventsClient built from its id.
            _clients?.Add(new DeviceEventsClient(connectionid));
        }

        public void OnDisconnected(bool stopCalled, string connectionid)
        {
            // Removal builds a fresh DeviceEventsClient from the id, so it matches a stored entry
            // only through the equality that DeviceEventsClient and the list define. The
            // stopCalled flag is not used.
            _clients?.Remove(new DeviceEventsClient(connectionid));
        }

        public void OnReconnected(string connectionid)
        {
            _clients?.Add(new DeviceEventsClient(connectionid));
        }

        /// <summary>
        /// The powerStatus argument appears only in the first log line. The value that reaches
        /// clients comes from the current line status.
        /// </summary>
        private void _systemEvents_OnPowerStatusChangedEventSR(Microsoft.Win32.PowerModes powerStatus)
        {
            _logger.Debug($"OnPowerStatusChangedEventSR: Power Mode from Microsoft.Win32.PowerModes: {powerStatus} {_clients?.Count} client/s.");
            // The status is read at the moment the handler runs, so it reflects the machine's
            // state then and not the state at the moment the event was raised.
            var powerLineStatus = System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus;
            var status = Common.PowerSettingsHandlerLib.PowerStatusEnum.Invalid;
            // Offline, meaning unplugged, maps to RunningOnBattery and Online maps to
            // OnPowerPluggedIn. Any other value, such as Unknown, leaves status at Invalid, and
            // that value is sent as well.
            switch (powerLineStatus)
            {
                case System.Windows.Forms.PowerLineStatus.Offline:
                    status = Common.PowerSettingsHandlerLib.PowerStatusEnum.RunningOnBattery;
                    break;
                case System.Windows.Forms.PowerLineStatus.Online:
                    status = Common.PowerSettingsHandlerLib.PowerStatusEnum.OnPowerPluggedIn;
                    break;
            }
            _logger.Debug($"OnPowerStatusChangedEventSR: Power Status: {status} {_clients?.Count} client/s.");

            // This is a system-wide event, so no device is attached to the broadcast.
            _context?.Clients.All.OnPowerStatusChanged(status);
        }

        private void _fanForcedAutoCallback_FanForcedAutoChangedEventSR(long handle, bool isForce)
        {
            _logger.Debug($"FanForcedAutoChangedEventSR: Sending handle:{handle} isForce:{isForce} {_clients?.Count} client/s.");
            var device = this.GetDevice(handle);
            // The isForce flag is forwarded unchanged for the handle's device.
            _context?.Clients.All.OnFanForcedAutoChanged(device, isForce);
        }

        private void _displayChangedCallback_DisplayChangedEventSR(long handle, uint setting, uint width, uint height)
        {
            _logger.Debug($"DisplayChangedEventSR: Sending handle:{handle} setting:{setting} width:{width} height:{height} {_clients?.Count} client/s.");
            // Unlike the device handlers, this one skips GetDevice and sends the raw numeric
            // handle. Clients therefore receive a number rather than a device description,
            // followed by the setting, width and height.
            _context?.Clients.All.OnDisplayChanged(handle, setting, width, height);
        }
    }
}
