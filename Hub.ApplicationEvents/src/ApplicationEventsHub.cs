/*
 * SignalR hub that clients reach under the name ApplicationEventsHub. Each connection,
 * disconnection and reconnection passes its connection id to the shared events manager. Methods
 * that clients invoke forward reported input time, window bounds, display changes and stopped
 * macro recordings to that manager. Foreground executable names go to the game manager instead.
 */
using System.Threading.Tasks;
using Common.GameManager;
using Common.Internal;
using Contract.MacroLib;
using Contract.Common;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace Hub.ApplicationEvents {
  /// <summary>
  /// The HubName attribute sets the name clients use to reach this hub, separately from the class
  /// name.
  /// </summary>
  [HubName("ApplicationEventsHub")]
  public class ApplicationEventsHub : Microsoft.AspNet.SignalR.Hub {
    private readonly ITextLogger _logger;
    private readonly IApplicationEventsManager _applicationEventsManager;
    private readonly IGameManager _gameManager;

    public ApplicationEventsHub(ITextLogger logger,
      IApplicationEventsManager manager,
      IGameManager gameManager) {
      _logger = logger;
      _applicationEventsManager = manager;
      _gameManager = gameManager;
    }

    /// <summary>
    /// Forwards the connection id first, so the manager captures the hub context that its later
    /// broadcasts depend on.
    /// </summary>
    public override Task OnConnected() {
      _applicationEventsManager?.OnConnected(Context.ConnectionId);
      return base.OnConnected();
    }

    public override Task OnDisconnected(bool stopCalled) {
      _applicationEventsManager?.OnDisconnected(stopCalled, Context.ConnectionId);
      return base.OnDisconnected(stopCalled);
    }

    public override Task OnReconnected() {
      _applicationEventsManager?.OnReconnected(Context.ConnectionId);
      return base.OnReconnected();
    }

    public void SetLastInputInfo(uint time) {
      _applicationEventsManager?.SetLastInputInfo(time);
    }

    public void SetForegroundWindow(string exe) {
      _gameManager.SetForegroundWindow(exe);
    }

    /// <summary>
    /// Reply path for the manager's window-rectangle request: the six values are stored for
    /// whatever is waiting on them.
    /// </summary>
    public void SetForegroundWindowRect(int left, int top, int right, int bottom, int cx_screen, int cy_screen) {
      _applicationEventsManager?.SetForegroundWindowRect(left, top, right, bottom, cx_screen, cy_screen);
    }

    public void OnOTFMacroStopped(Device device, Macro macro) {
      _applicationEventsManager?.OnOTFMacroStopped(device, macro);
    }

    public void OnDisplayChange(uint setting, uint width, uint height) {
      _applicationEventsManager?.OnDisplayChange(setting, width, height);
    }
    public void SetDisplaySetting(uint setting) {
      _applicationEventsManager?.SetDisplaySetting(setting);
    } 
  }
}
