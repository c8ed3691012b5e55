/*
 * Links in-process device and system events to connected SignalR clients. Handlers for the Chroma
 * SDK manager, on-screen display and fan callback events, along with the text, acceleration and
 * macro-recorder methods, broadcast to every client through a hub context captured on the first
 * connection. Until that connection, those broadcasts are skipped. Two request/reply pairs, for
 * the window rectangle and the display setting, send a request to clients and accept the answer
 * through the hub, storing it in a shared info object and marking it complete. The client list
 * tracks connection ids.
 */
using System.Diagnostics;
using Microsoft.AspNet.SignalR;
using Common.Internal;
using Common.TextBlockHandlerLib;
using Common.AccelerationLib;
using Common.ForegroundWindowHandlerLib;
using Common.OTFMacoRecorderLib;
using Common.ChromaSDKLib;
using Common.PowerSettingsHandlerLib;
using System.Collections.Generic;
using Contract.MacroLib;
using Contract.Common;
using Common.DeviceCallbacks;
using Common.OnScreenDisplayLib;
using Common.DisplaySettingHandlerLib;

namespace Hub.ApplicationEvents {
  public class ApplicationEventsManager :
    IApplicationEventsManager,
    IHubManager<ApplicationEventsManager>,
    ITextBlockEventImpl,
    IAccelerationEventImpl,
    IGetForegroundWindowImpl,
    IOTFMacroRecorderImpl,
    IGetDisplaySettingImpl {
    private readonly ITextLogger _logger;
    private IHubContext _context;
    private readonly IChromaSDKManager _chromaSDKManager;
    private readonly IUserLastInputInfo _userInputInfo;
    private readonly IForegroundWindowInfo _foregroundInfo;
    private readonly IMacroCallback _macroCallback;
    private readonly IOTFMCallback _otfmCallback;
    private readonly IOnScreenDisplay _osd;
    private readonly IThreadSafeList<ApplicationEventsClient> _clients;
    private readonly IFanForcedAutoCallback _fanForcedAutoCallback;
    private readonly IDisplayChangedCallback _displayChangedCallback;
    private readonly IDisplaySettingInfo _displaySettingInfo;

    public ApplicationEventsManager(ITextLogger logger,
      IThreadSafeList<ApplicationEventsClient> clients,
      IChromaSDKManager chromaSDKManager,
      IUserLastInputInfo userInputInfo,
      IForegroundWindowInfo foregroundInfo,
      IMacroCallback macroCallback,
      IOTFMCallback otfmCallback,
      IOnScreenDisplay osd,
      IFanForcedAutoCallback fanForcedAutoCallback,
      IDisplayChangedCallback displayChangedCallback,
      IDisplaySettingInfo displaySettingInfo) {
      _logger = logger;
      _clients = clients;
      _userInputInfo = userInputInfo;
      _foregroundInfo = foregroundInfo;
      _chromaSDKManager = chromaSDKManager;
      _macroCallback = macroCallback;
      _otfmCallback = otfmCallback;
      _osd = osd;
      _fanForcedAutoCallback = fanForcedAutoCallback;
      _displayChangedCallback = displayChangedCallback;
      _displaySettingInfo = displaySettingInfo;
      // Subscribing here means the Chroma SDK manager, on-screen display and fan callback cannot
      // be null, since a null throws at this point. The other dependencies are null-checked where
      // they are used.
      _chromaSDKManager.OnChromaSDKAppChangedEvent += ChromaSDKAppChangedEvent;
      _osd.OnDPIChangedEvent += OSDDPIChangedEvent;
      _osd.OnProfileChangedEvent += OSDProfileChangedEvent;
      _osd.OnLightPacChangedEvent += OSDLightPacChangedEvent;
      _fanForcedAutoCallback.FanForcedAutoChangedEvent += _fanForcedAutoCallback_FanForcedAutoChangedEvent;
    }

    public void OnConnected(string connectionid) {
      // The context is fetched again on every connection. Before the first one, _context is null
      // and every broadcast below is dropped by the null-conditional call.
      _context = GlobalHost.ConnectionManager.GetHubContext<ApplicationEventsHub>();
      _clients.Add(new ApplicationEventsClient(connectionid));
    }

    public void OnDisconnected(bool stopCalled, string connectionid) {
      // Removal passes a new instance built from the id, so it can only match the stored entry
      // through HubClient's equality.
      _clients.Remove(new ApplicationEventsClient(connectionid));
    }

    public void OnReconnected(string connectionid) {
      _clients.Add(new ApplicationEventsClient(connectionid));
    }

    public void ChromaSDKAppChangedEvent() {
      _logger.Debug("_chromaSDKManager_OnChromaSDKAppChangedEvent:: event raised!");
      // Clients.All is dynamic, so the client method name is resolved on the clients at run time
      // and is not checked at compile time.
      _context?.Clients.All.OnChromaSDKAppUpdated();
    }

    public void SetLastInputInfo(uint time) {
      _userInputInfo?.SetLastInputInfo(time);
    }

    public void SendText(string text) {
      _logger.Debug($"SendText: {text}");
      _context?.Clients.All.OnTextEvent(text);
    }
    
    public void SetAccelerationValue(uint value) {
      _logger.Debug($"SetAccelerationValue: {value}");
      _context?.Clients.All.OnAccelerationEvent(value);
    }
    
    /// <summary>
    /// Asks clients for the foreground window bounds; the answer comes back through
    /// SetForegroundWindowRect.
    /// </summary>
    public void GetForegroundWindowRect() {
      _logger.Debug("GetForegroundWindowRect");
      _context?.Clients.All.OnGetForegroundWindowRect();
    }
    
    public void SetForegroundWindowRect(int left, int top, int right, int bottom, int cx_screen, int cy_screen) {
      if(_foregroundInfo != null) {
        _foregroundInfo.Left = left;
        _foregroundInfo.Top =top ;
        _foregroundInfo.Right = right;
        _foregroundInfo.Bottom = bottom;
        _foregroundInfo.CX_Screen = cx_screen;
        _foregroundInfo.CY_Screen = cy_screen;
        // Set after all six fields, so a reader waiting on HasCompleted finds the rectangle
        // already written.
        _foregroundInfo.HasCompleted = true;
      }
    }
    
    public void OSDDPIChangedEvent(string device, uint x, uint y, uint min, uint max) {
      _logger.Debug($"_osd_OnDPIChangedEvent: {device} {x} {y} {min} {max}");
      _context?.Clients.All.OnDPIChanged(device, x, y, min, max);
    }

    public void OSDProfileChangedEvent(string device, string setting) {
      _logger.Debug($"_osd_OnProfileChangedEvent: {device} {setting}");
      _context?.Clients.All.OnProfileChanged(device, setting);
    }

    public void OSDLightPacChangedEvent(string setting) {
      _logger.Debug($"_osd_OnLightPacChangedEvent: {setting}");
      _context?.Clients.All.OnLightPacChanged(setting);
    }

    public void OnOTFMacroStopped(Device device, Macro macro) {
      // Completion arrives from a client through the hub and is handed to the macro callback,
      // while Start, Stop and Cancel below go the other way, out to clients.
      _macroCallback.RecordOTFCompleted(device, macro);
    }

    public void StartOTFMacro(Device device) {
      _logger.Debug($"StartOTFMacro: {device}");
      _context?.Clients.All.OnStartOTFMacro(device);
    }
    
    public void StopOTFMacro(Device device) {
      _logger.Debug($"StopOTFMacro: {device}");
      _context?.Clients.All.OnStopOTFMacro(device);
    }

    public void CancelOTFMacro(Device device) {
      _logger.Debug($"CancelOTFMacro: {device}");
      _context?.Clients.All.OnCancelOTFMacro(device);
    }

    public void _fanForcedAutoCallback_FanForcedAutoChangedEvent(Device device, bool isForce) {
      _logger.Debug($"_fanForcedAutoCallback_FanForcedAutoChangedEvent: {device}");
      _context?.Clients.All.OnFanForcedAutoChanged(device, isForce);
    }

    public void OnDisplayChange(uint setting, uint width, uint height) {
      _logger.Debug($"OnDisplayChange setting:{setting} width:{width} height:{height}");
      // Only passes the new mode and size to the callback; nothing is broadcast to clients.
      _displayChangedCallback?.DisplayChanged(setting, width, height);
    }
    public void GetDisplaySetting() {
      _logger.Debug("GetDisplaySetting");
      _context?.Clients.All.OnGetDisplaySetting();
    }

    public void SetDisplaySetting(uint setting) {
      if(_displaySettingInfo != null) {
        _displaySettingInfo.setting = setting;
        // Marks the reply to GetDisplaySetting as arrived, after the value has been stored.
        _displaySettingInfo.HasCompleted = true;
      }
    }
  }
  /// <summary>
  /// Adds no state; the connection id is all that identifies a client.
  /// </summary>
  public class ApplicationEventsClient : HubClient { 
    public ApplicationEventsClient(string connectionid) : base(connectionid) { }
  }
  /// <summary>
  /// Concrete list type for the client collection, giving the base thread-safe list a logger and a
  /// fixed name.
  /// </summary>
  public class ApplicationEventsClientList : ThreadSafeList<ApplicationEventsClient> {
    public ApplicationEventsClientList(ITextLogger logger) : base(logger) {}
    protected override string Name => "ApplicationEventsClientList";
  }
}
