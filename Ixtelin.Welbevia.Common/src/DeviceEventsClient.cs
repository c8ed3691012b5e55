/*
 * Relays notifications pushed by the SignalR hub "DeviceEventsHub" to local .NET events, and sends
 * a few test calls back to that hub. The single instance builds a HubConnectionHelper and proxy.
 * It binds each hub method name to a private handler that forwards the arguments to the matching
 * public event, and it does not connect until Start is called. When the connection closes, the old
 * connection is disposed, a new connection with all bindings is built and started, and the _hub
 * and _hubProx fields are replaced. Event subscribers are held by the singleton rather than by the
 * connection, so they stay attached across reconnects.
 */
using Contract.Audio.DolbySpeakerLib;
using Contract.Audio.InputSourceLib;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Audio.SpeakerVolumeLib;
using Contract.Basic.Acceleration;
using Contract.Basic.Led;
using Contract.Basic.LedPowerSettings;
using Feature.Basic.PollingRate;
using Contract.BatteryLib;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Contract.DPILib;
using Contract.DPILimitsLib;
using Contract.DPIStagesLib;
using Contract.Feature.Mode;
using Contract.GameManager;
using Contract.GamingModeLib;
using Contract.HardwareModuleLib;
using Contract.KeymappingsLib;
using Contract.LedBrightnessLib;
using Contract.LedBrightnessRegionLib;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Contract.LogoLightingEffectLib;
using Contract.LightingEffectsLib;
using Contract.BasicLightingEffectsLib;
using Contract.TestEffectLib;
using Contract.MacroLib;
using Contract.MappingStateLib;
using Contract.MappingsLib;
using Contract.OnBoardMemLib;
using Contract.System.PerformanceModeLib;
using Contract.PollingRateLib;
using Contract.PowerManagementLib;
using Contract.PowerSourceLib;
using Contract.PowerSwitchLib;
using Contract.ImportExport;
using Contract.System.ScreenRefreshRateLib;
using Contract.SensorCalibrationLib;
using Microsoft.AspNet.SignalR.Client;
using Ixtelin.Welbevia.Logging;
using Common.PowerSettingsHandlerLib;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;

namespace Ixtelin.Welbevia.Common
{
    public class DeviceEventsClient : IHubClient
    {
        /// <summary>
        /// Holds the current connection. Every InitConnection call replaces it, so it always refers
        /// to the most recently built connection.
        /// </summary>
        private HubConnectionHelper _hub = null;
        /// <summary>
        /// Proxy for DeviceEventsHub on the current connection. The Test* methods send through it,
        /// so they reach whichever connection was built last.
        /// </summary>
        private IHubProxy _hubProx = null;
        #region Delegates

        public delegate void OnAudioEqualizerChangedEvent(Device device);
        public delegate void OnAudioInputSourceChangedEvent(Device device, InputSourceMode mode);
        public delegate void OnBrightnessChangedEvent(Device device, int value);
        /// <summary>
        /// Has no Device parameter, because _OnCalibrationStatusChange drops the device that the
        /// hub sends.
        /// </summary>
        public delegate void OnCalibrationStatusChangeEvent(CalibrationStatus status);
        public delegate void OnDevicePowerStateChangeEvent(Device device, bool value);
        public delegate void OnDolbyStateChangedEvent(Device device, bool state);
        public delegate void OnDPIChangeEvent(Device currentDevice, uint x, uint y);
        /// <summary>
        /// Carries only the stage index; _OnDPIStageSwitch drops the x and y values that arrive
        /// with OnDPIStageSwitch.
        /// </summary>
        public delegate void OnDPIStageChangeEvent(Device device, int activeStageNumber);
        public delegate void OnEventAddMacro(Device device, Guid guid, bool success);
        public delegate void OnEventAddProfile(Device device, int index, Guid guid, bool success);
        public delegate void OnEventDeleteProfile(Device device, int index, Guid guid, bool success);
        public delegate void OnEventDuplicateProfile(Device device, Guid guid, bool success);
        public delegate void OnEventHardwareModuleEvent(Device device, int module);
        public delegate void OnEventPowerSwitchEvent(Device device, bool state);
        public delegate void OnEventRemoveMacro(Device device, Guid guid, bool success);
        public delegate void OnEventRenameProfile(Device device, Guid guid, bool success);
        public delegate void OnEventResetOnboardMem(Device device, bool success);
        public delegate void OnEventSetDpi(Device device, int index, Guid guid, bool success);
        public delegate void OnEventSetDpiStages(Device device, int index, Guid guid, bool success);
        public delegate void OnEventSetMappings(Device device, int index, Guid guid, Mappings mappings, bool success);
        public delegate void OnEventSetProfile(Device device, Guid guid, bool success);
        public delegate void OnFanForcedAutoChangedEvent(Device device, bool isForced);
        /// <summary>
        /// Identifies the display by a long handle rather than a Device, matching the argument
        /// types bound for the hub's OnDisplayChanged call.
        /// </summary>
        public delegate void OnDisplayChangedEvent(long handle, UInt32 setting, UInt32 width, UInt32 height);
        public delegate void OnGameModeStateChangedEvent(Device device, bool value);
        public delegate void OnKeymapSwitch(Device device, Guid guid);
        public delegate void OnMappingChangedEvent(Mappings mappings);
        public delegate void OnPowerStatusChangedEvent(PowerStatusEnum powerStatus);
        public delegate void OnProfileSwitch(Device device, Guid guid);
        public delegate void OnSpeakerChannelVolumeChangedEvent(Device device, string id, int volume);
        public delegate void OnSpeakerVolumeChangedEvent(Device device, int volume);
        public delegate void OnSpeakerVolumeMutedEvent(Device device, bool isMuted);
        #endregion Delegates

        public event OnAudioInputSourceChangedEvent OnAudioInputSourceChanged;

        public event OnAudioEqualizerChangedEvent OnAudioEqualizerChanged;


        public event OnBrightnessChangedEvent OnBrightnessChanged;

        public event OnCalibrationStatusChangeEvent OnCalibrationStatusChanged;


        public event OnDPIChangeEvent OnDPIChanged;

        public event OnDPIStageChangeEvent OnDPIStageChanged;


        public event OnDevicePowerStateChangeEvent OnDevicePowerStateChanged;

        public event OnDolbyStateChangedEvent OnDolbyStateChanged;

        public event OnEventAddMacro OnEventAddMacroChanged;

        public event OnEventAddProfile OnEventAddProfileChanged;

        public event OnEventDeleteProfile OnEventDeleteProfileChanged;

        public event OnEventDuplicateProfile OnEventDuplicateProfileChanged;

        public event OnEventHardwareModuleEvent OnEventHardwareModuleChanged;

        public event OnEventPowerSwitchEvent OnEventPowerSwitchStateChanged;

        public event OnEventRemoveMacro OnEventRemoveMacroChanged;

        public event OnEventRenameProfile OnEventRenameProfileChanged;

        public event OnEventResetOnboardMem OnEventResetOnboardMemChanged;

        public event OnEventSetDpi OnEventSetDpiChanged;

        public event OnEventSetDpiStages OnEventSetDpiStagesChanged;

        public event OnEventSetMappings OnEventSetMappingsChanged;

        public event OnEventSetProfile OnEventSetProfileChanged;

        /// <summary>
        /// Uses a plain Action&lt;Device, bool&gt; instead of a named delegate. It is raised by
        /// _OnDevicePowerSourceStateChanged for the hub's OnDevicePowerSourceStateChanged call.
        /// </summary>
        public event Action<Device, bool> OnEventPowerSourceStateChanged;

        public event OnFanForcedAutoChangedEvent OnFanForcedAutoChanged;

        public event OnDisplayChangedEvent OnDisplayChanged;

        public event OnGameModeStateChangedEvent OnGameModeStateChanged;

        public event OnKeymapSwitch OnKeymapChanged;

        /// <summary>
        /// A settable property, not an event. Assigning it replaces any earlier handler instead of
        /// adding one, and outside code can read or call it directly. _OnLightPacSwitch calls it
        /// and catches what it throws.
        /// </summary>
        public Action<Guid> OnLightPacSwitched { get; set; }

        public event OnMappingChangedEvent OnMappingsChanged;

        public event OnPowerStatusChangedEvent OnPowerStatusChanged;

        public event OnProfileSwitch OnProfileChanged;


        public event OnSpeakerChannelVolumeChangedEvent OnSpeakerChannelVolumeChanged;

        public event OnSpeakerVolumeChangedEvent OnSpeakerVolumeChanged;

        public event OnSpeakerVolumeMutedEvent OnSpeakerVolumeMuted;
        #region Singelton
        /// <summary>
        /// Created lazily by getInstance and kept afterwards. The reconnect path rebuilds the
        /// connection inside this instance instead of replacing the instance.
        /// </summary>
        private static DeviceEventsClient instance;
        /// <summary>
        /// The first call runs the constructor, which binds the hub callbacks but does not connect.
        /// A caller must still call Start before any event can arrive or any Test* call can reach
        /// the server.
        /// </summary>
        public static DeviceEventsClient getInstance()
        {
            if (instance == null)
            {
                instance = new DeviceEventsClient();
            }
            return instance;
        }
        #endregion

        private DeviceEventsClient()
        {
            InitConnection();
        }

        /// <summary>
        /// Builds a fresh connection and proxy and binds every hub callback name to its forwarding
        /// handler. The proxy and bindings are set up before Start because the SignalR client
        /// requires hub proxies to be created before the connection starts. It runs from the
        /// constructor and again from Connection_Closed.
        /// </summary>
        private void InitConnection()
        {
            _hub = new HubConnectionHelper();
            _hubProx = _hub.Connection.CreateHubProxy("DeviceEventsHub");

            // Each On call binds a server method name to a handler. The string and the type list
            // must match the name and argument order the hub sends, or the handler will not
            // receive the intended values.
            _hubProx.On<Device, CalibrationStatus>("OnCalibrationStatusChange", (device, status) => _OnCalibrationStatusChange(device, status));
            _hubProx.On<Device, uint, uint>("OnDPIChange", (device, x, y) => _OnDPIChange(device, x, y));
            _hubProx.On<Device, int, uint, uint>("OnDPIStageSwitch", (device, index, x, y) => _OnDPIStageSwitch(device, index, x, y));
            _hubProx.On<Device, bool>("OnSpeakerVolumeMute", (device, isMuted) => _OnSpeakerVolumeMuted(device, isMuted));
            _hubProx.On<Device, int>("OnSpeakerVolume", (device, volume) => _OnSpeakerVolumeChanged(device, volume));
            _hubProx.On<Device, InputSourceMode>("OnAudioInputSourceChanged", (device, mode) => _OnAudioInputSourceChanged(device, mode));
            _hubProx.On<Device, string, int>("OnSpeakerChannelVolume", (device, id, volume) => _OnSpeakerChannelVolume(device, id, volume));
            _hubProx.On<Device, bool>("OnDolbyStateChanged", (device, state) => _OnDolbyStateChanged(device, state));
            _hubProx.On<Device>("OnAudioEqualizerChanged", (device) => _OnEqualizerChanged(device));
            _hubProx.On<Device, Guid>("OnProfileSwitch", (device, guid) => _OnProfileSwitch(device, guid));
            _hubProx.On<Guid>("OnLightPacSwitch", (lightPac) => _OnLightPacSwitch(lightPac));
            _hubProx.On<Device, Guid>("OnKeymapSwitch", (device, guid) => _OnKeymapSwitch(device, guid));
            _hubProx.On<Device, bool>("OnGameModeStateChanged", (device, bOn) => _OnGameModeStateChanged(device, bOn));
            // Attaches the reconnect handler to the new connection. Start removes it and adds it
            // again, so after InitConnection followed by Start it is attached exactly once.
            this._hub.Connection.Closed += new Action(Connection_Closed);
            _hubProx.On<Device, bool>("OnDevicePowerStateChanged", (device, state) => _OnDevicePowerStateChanged(device, state));
            _hubProx.On<Device, int>("OnBrightnessChanged", (device, value) => _OnBrightnessChanged(device, value));
            _hubProx.On<Device, bool>("OnEventResetOnboardMem", (device, success) => _OnEventResetOnboardMem(device, success));
            _hubProx.On<Device, Guid, bool>("OnEventSetProfile", (device, guid, success) => _OnEventSetProfile(device, guid, success));
            _hubProx.On<Device, Guid, bool>("OnEventRenameProfile", (device, guid, success) => _OnEventRenameProfile(device, guid, success));
            _hubProx.On<Device, int, Guid, bool>("OnEventAddProfile", (device, index, guid, success) => _OnEventAddProfile(device, index, guid, success));
            _hubProx.On<Device, int, Guid, bool>("OnEventDeleteProfile", (device, index, guid, success) => _OnEventDeleteProfile(device, index, guid, success));
            _hubProx.On<Device, Guid, bool>("OnEventDuplicateProfile", (device, guid, success) => _OnEventDuplicateProfile(device, guid, success));
            _hubProx.On<Device, int, Guid, bool>("OnEventSetDpiStages", (device, index, guid, success) => _OnEventSetDpiStages(device, index, guid, success));
            _hubProx.On<Device, int, Guid, bool>("OnEventSetDpi", (device, index, guid, success) => _OnEventSetDpi(device, index, guid, success));
            _hubProx.On<Device, int, Guid, Mappings, bool>("OnEventSetMappings", (device, index, guid, mappings, success) => _OnEventSetMappings(device, index, guid, mappings, success));
            _hubProx.On<Device, Guid, bool>("OnEventAddMacro", (device, guid, success) => _OnEventAddMacro(device, guid, success));
            _hubProx.On<Device, Guid, bool>("OnEventRemoveMacro", (device, guid, success) => _OnEventRemoveMacro(device, guid, success));
            _hubProx.On<Device, int>("OnEventHardwareModuleChanged", (device, module) => _OnEventHardwareModuleChanged(device, module));
            // Mappings and power status arrive without a Device, so their events cannot say which
            // device they concern.
            _hubProx.On<Mappings>("OnEventMappingsChanged", (mappings) => _OnEventMappingsChanged(mappings));
            _hubProx.On<Device, bool>("OnDevicePowerSwitchStateChanged", (device, state) => _OnDevicePowerSwitchStateChanged(device, state));
            _hubProx.On<Device, bool>("OnDevicePowerSourceStateChanged", (device, state) => _OnDevicePowerSourceStateChanged(device, state));
            _hubProx.On<PowerStatusEnum>("OnPowerStatusChanged", (powerStatus) => _OnPowerStatusChanged(powerStatus));
            _hubProx.On<Device, bool>("OnFanForcedAutoChanged", (device, isForced) => _OnFanForcedAutoChanged(device, isForced));
            _hubProx.On<long, UInt32, UInt32, UInt32>("OnDisplayChanged", (handle, setting, width, height) => _OnDisplayChanged(handle, setting, width, height));
        }
        private void _OnEventMappingsChanged(Mappings mappings)
        {
            // Like the other forwarding handlers, this uses ?.Invoke, so a hub message with no
            // local subscribers is ignored; subscribers run synchronously on the thread that
            // delivers the hub message.
            OnMappingsChanged?.Invoke(mappings);
        }

        private void _OnBrightnessChanged(Device device, int value)
        {
            OnBrightnessChanged?.Invoke(device, value);
        }

        /// <summary>
        /// Public, unlike the other forwarding handlers, so outside code can raise
        /// OnEventResetOnboardMemChanged without any hub message.
        /// </summary>
        public void _OnEventResetOnboardMem(Device device, bool success)
        {
            OnEventResetOnboardMemChanged?.Invoke(device, success);
        }


        private void _OnEventSetProfile(Device device, Guid guid, bool success)
        {
            OnEventSetProfileChanged?.Invoke(device, guid, success);
        }

        private void _OnEventRenameProfile(Device device, Guid guid, bool success)
        {
            OnEventRenameProfileChanged?.Invoke(device, guid, success);
        }

        private void _OnEventAddProfile(Device device, int index, Guid guid, bool success)
        {
            OnEventAddProfileChanged?.Invoke(device, index, guid, success);
        }

        private void _OnEventDuplicateProfile(Device device, Guid guid, bool success)
        {
            OnEventDuplicateProfileChanged?.Invoke(device, guid, success);
        }

        private void _OnEventDeleteProfile(Device device, int index, Guid guid, bool success)
        {
            OnEventDeleteProfileChanged?.Invoke(device, index, guid, success);
        }

        private void _OnEventSetDpiStages(Device device, int index, Guid guid, bool success)
        {
            OnEventSetDpiStagesChanged?.Invoke(device, index, guid, success);
        }

        private void _OnEventSetDpi(Device device, int index, Guid guid, bool success)
        {
            OnEventSetDpiChanged?.Invoke(device, index, guid, success);
        }

        private void _OnEventSetMappings(Device device, int index, Guid guid, Mappings mappings, bool success)
        {
            OnEventSetMappingsChanged?.Invoke(device, index, guid, mappings, success);
        }

        private void _OnEventAddMacro(Device device, Guid guid, bool success)
        {
            OnEventAddMacroChanged?.Invoke(device, guid, success);
        }

        private void _OnEventRemoveMacro(Device device, Guid guid, bool success)
        {
            OnEventRemoveMacroChanged?.Invoke(device, guid, success);
        }

        private void _OnEventHardwareModuleChanged(Device device, int module)
        {
            OnEventHardwareModuleChanged?.Invoke(device, module);
        }

        private void _OnDevicePowerSwitchStateChanged(Device device, bool state)
        {
            OnEventPowerSwitchStateChanged?.Invoke(device, state);
        }

        /// <summary>
        /// _OnDevicePowerSourceStateChanged
        /// </summary>
        /// <param name="device"></param>
        /// <param name="state"></param>
        private void _OnDevicePowerSourceStateChanged(Device device, bool state)
        {
            OnEventPowerSourceStateChanged?.Invoke(device, state);
        }

        /// <summary>
        ///  Callback for when the power status of the system updated
        /// </summary>
        /// <param name="powerStatus"></param>
        private void _OnPowerStatusChanged(PowerStatusEnum powerStatus)
        {
            OnPowerStatusChanged?.Invoke(powerStatus);
        }

        private void _OnFanForcedAutoChanged(Device device, bool isForced)
        {
            OnFanForcedAutoChanged?.Invoke(device, isForced);
        }

        private void _OnDisplayChanged(long handle, UInt32 setting, UInt32 width, UInt32 height)
        {
            OnDisplayChanged?.Invoke(handle, setting, width, height);
        }

        /// <summary>
        /// Reconnect path, run when the connection raises Closed: dispose the old connection, log,
        /// pause, build a new connection with all bindings, then start it. Any exception along the
        /// way is logged, and no further retry is scheduled from here.
        /// </summary>
        private void Connection_Closed()
        {
            try
            {
                // Releases the closed connection before InitConnection overwrites _hub; the ?.
                // covers a null _hub.
                _hub?.Dispose();
                RzLogger.WriteLine(String.Format("DeviceEventsClient Connection_Closed: Disconnected, retrying to reconnect..."));
                // Only a 5 ms pause; there is no growing delay or retry count, so each close leads
                // to one immediate rebuild.
                System.Threading.Thread.Sleep(5);
                InitConnection();
                // InitConnection in this class does not start the connection, so this call is what
                // reconnects. It also leaves Connection_Closed attached to the new connection
                // once.
                Start();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(String.Format("DeviceEventsClient Connection_Closed: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends the handle and status to the hub's TestSensorCalibrationCallBack. The returned
        /// task is not awaited, so this returns before the server handles the call.
        /// </summary>
        public void TestSensorCalibrationCallBack(long handle, CalibrationStatus status)
        {
            // A NoDeviceDetected status is never sent; for that status the method does nothing.
            if (status != CalibrationStatus.NoDeviceDetected)
            {
                _hubProx.Invoke("TestSensorCalibrationCallBack", handle, status);
            };
        }

        public void TestOTFMacro(Int32 action, Device device)
        {
            _hubProx.Invoke("TestOTFMacro", action, device);
        }

        public void TestMacroEvent(MacroEvent me)
        {
            _hubProx.Invoke("TestMacroEvent", me);
        }

        /// <summary>
        /// The server method name here is TestDPIStageSwitchCallback, not TestDPIStageSwitch, and
        /// the returned task is not awaited.
        /// </summary>
        public void TestDPIStageSwitch(long handle, int index, uint x, uint y)
        {
            _hubProx.Invoke("TestDPIStageSwitchCallback", handle, index, x, y);
        }

        /// <summary>
        /// Returns true when Connection.Start() returns without throwing. The start task is not
        /// waited on, so true only means the start was issued, and a failure while connecting does
        /// not show up as false here.
        /// </summary>
        public bool Start()
        {
            bool result = false;
            try
            {
                // Removing the handler before adding it keeps one Connection_Closed subscription,
                // even though InitConnection already attached one and Start may be called
                // repeatedly. Without the removal, each close would run the reconnect path more
                // than once.
                _hub.Connection.Closed -= Connection_Closed;
                _hub.Connection.Closed += Connection_Closed;
                _hub.Connection.Start();
                result = true;
            }
            catch (Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Detaches Connection_Closed before stopping, so a deliberate stop does not run the
        /// reconnect path; a later Start attaches it again. Returns false only if detaching or
        /// stopping throws.
        /// </summary>
        public bool Stop()
        {
            bool result = false;
            try
            {
                _hub.Connection.Closed -= Connection_Closed;
                _hub.Connection.Stop();
                result = true;
            }
            catch (Exception)
            {

            }
            return result;
        }

        #region Callbacks
        /// <summary>
        /// Forwards only the status, so subscribers cannot tell which device reported it.
        /// </summary>
        private void _OnCalibrationStatusChange(Device device, CalibrationStatus status)
        {
            OnCalibrationStatusChanged?.Invoke(status);

        }

        private void _OnDPIChange(Device device, uint x, uint y)
        {
            OnDPIChanged?.Invoke(device, x, y);
        }

        /// <summary>
        /// The x and y values are received but not passed on; subscribers get the device and stage
        /// index only.
        /// </summary>
        private void _OnDPIStageSwitch(Device device, int index, uint x, uint y)
        {
            OnDPIStageChanged?.Invoke(device, index);
        }

        private void _OnSpeakerVolumeMuted(Device device, bool isMuted)
        {
            OnSpeakerVolumeMuted?.Invoke(device, isMuted);
        }

        private void _OnSpeakerVolumeChanged(Device device, int volume)
        {
            OnSpeakerVolumeChanged?.Invoke(device, volume);
        }

        private void _OnAudioInputSourceChanged(Device device, InputSourceMode mode)
        {
            OnAudioInputSourceChanged?.Invoke(device, mode);
        }

        private void _OnEqualizerChanged(Device device)
        {
            OnAudioEqualizerChanged?.Invoke(device);
        }

        private void _OnDolbyStateChanged(Device device, bool state)
        {
            OnDolbyStateChanged?.Invoke(device, state);
        }

        private void _OnSpeakerChannelVolume(Device device, string id, int volume)
        {
            OnSpeakerChannelVolumeChanged?.Invoke(device, id, volume);
        }

        /// <summary>
        /// Raises OnProfileChanged first, then passes the device to RegisterDevice on the
        /// BrisaRiaClientUI instance. An exception from a subscriber stops RegisterDevice from
        /// being reached.
        /// </summary>
        private void _OnProfileSwitch(Device device, Guid guid)
        {
            OnProfileChanged?.Invoke(device, guid);
            BrisaRiaClientUI.Instance().RegisterDevice(device);
        }

        /// <summary>
        /// The only forwarding handler that logs the event and catches subscriber exceptions. A
        /// failing subscriber is logged here instead of propagating into the connection's message
        /// handling.
        /// </summary>
        private void _OnLightPacSwitch(Guid guid)
        {
            RzLogger.WriteLine($"_OnLightPacSwitch: _LightPac switch event : new lightpac guid {guid}");
            try
            {
                if (OnLightPacSwitched != null)
                {
                    OnLightPacSwitched(guid);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - ApplicationEventsClient: Exception in _OnLightPacSwitch" + Environment.NewLine + ex.ToString());
            }
        }

        private void _OnKeymapSwitch(Device device, Guid guid)
        {
            OnKeymapChanged?.Invoke(device, guid);
        }

        private void _OnGameModeStateChanged(Device device, bool bOn)
        {
            OnGameModeStateChanged?.Invoke(device, bOn);
        }
        private void _OnDevicePowerStateChanged(Device device, bool value)
        {
            OnDevicePowerStateChanged?.Invoke(device, value);
        }

        #endregion Callbacks

        #region AccountManagerClient functions

        public bool StopAccountHub()
        {
            // Do nothing as the real daemon is not responsible for asyncing the configuration backup file from the cloud.
            return true;
        }

        #endregion AccountManagerClient functions

        /// <summary>
        /// Raises OnProfileChanged locally, with no hub traffic and, unlike _OnProfileSwitch,
        /// without calling RegisterDevice.
        /// </summary>
        public void NotifyUIOnProfileSwitch(Device device, Guid guid)
        {
            
            OnProfileChanged?.Invoke(device, guid);
        }
    }
}
