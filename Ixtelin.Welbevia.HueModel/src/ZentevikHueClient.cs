/*
 * Keeps one SignalR hub connection to "ZentevikHueHub" and re-raises the hub's status pushes as
 * the OnStatusChanged event. The single instance comes from Instance(), and its private
 * constructor starts the connection at once. When the connection closes, a new HubConnectionHelper
 * replaces the old one. After a reconnect, or after a rebuilt connection that is already up, a
 * fresh ZentevikHueHttpClient is asked for the current status. Start and Stop let callers pause
 * and resume the same connection object.
 */
using System.Linq;
using Contract.ZentevikHue;
using Microsoft.AspNet.SignalR.Client;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Threading;

namespace Ixtelin.Welbevia.HueModel
{
    public class ZentevikHueClient : IHubClient
    {
        public event Action<ZentevikHueStatus> OnStatusChanged;

        private HubConnectionHelper _hub;
        private IHubProxy _hubProx;
        private static ZentevikHueClient _instance;
        /// <summary>
        /// Creates the instance on first call and returns that same object afterwards; the private
        /// constructor leaves this as the only way to get one.
        /// </summary>
        public static ZentevikHueClient Instance()
        {
            if (_instance == null)
            {
                _instance = new ZentevikHueClient();
            }
            return _instance;
        }

        object thisLock = new object();

        private ZentevikHueClient()
        {
            // InitConnection is async void, so the constructor returns once Start has been begun,
            // not once the connection is up.
            InitConnection();
        }

        /// <summary>
        /// Fields are assigned before the first await, so _hub and _hubProx are set by the time
        /// this returns to its caller. Any failure, including from the awaited Start, is caught
        /// here.
        /// </summary>
        private async void InitConnection()
        {
            try
            {
                _hub = new HubConnectionHelper();
                // SignalR proxies and their handlers have to exist before Start is called, which
                // is why these steps come first.
                _hubProx = _hub.Connection.CreateHubProxy("ZentevikHueHub");
                _hubProx.On<ZentevikHueStatus>("OnZentevikHueStatusChanged", args => _OnZentevikHueStatusChanged(args));

                _hub.Connection.Closed += Connection_Closed;
                _hub.Connection.Reconnected += Connection_Reconnected;

                await _hub.Connection.Start();
            }
            catch (Exception ex)
            {
                // Failures are logged only when an installed optional module's name contains
                // "HUE", in any letter case because of ToUpper.
                if (ApplicationSetting._instance.OptionalInstalledModules.Any(delegate (Common.Module module)
                {
                    string text = module.Name.ToUpper();
                    return text.Contains("HUE");
                }))
                {
                    RzLogger.WriteLine("ZentevikHueClient: exception while InitConnection " + ex);
                }
            }
        }

        private void Connection_Reconnected()
        {
            RzLogger.WriteLine("Zentevik Hue connection reconnected: " + _hub.Connection.State);
            if (_hub.Connection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connected)
            {
                // A new HTTP client is built for each status query.
                ZentevikHueHttpClient http = new ZentevikHueHttpClient();
                http.QueryStatus();
            }
        }

        private void Connection_Closed()
        {
            try
            {
                // The old helper is disposed before a new one is built, so handlers on the old
                // connection stop mattering.
                _hub?.Dispose();

                RzLogger.WriteLine("HueClient Connection_Closed: Disconnected, retrying to reconnect...");
                // This blocks the thread that raised Closed for half a second before rebuilding.
                Thread.Sleep(500);
                InitConnection();
                // InitConnection returns at its first await, so this check sees the new connection
                // while its Start may still be in progress.
                if (_hub.Connection.State == Microsoft.AspNet.SignalR.Client.ConnectionState.Connected)
                {
                    ZentevikHueHttpClient http = new ZentevikHueHttpClient();
                    http.QueryStatus();
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - HueClient: Exception in Connection_Closed" + Environment.NewLine + ex.ToString());
            }
        }

        private void _OnZentevikHueStatusChanged(ZentevikHueStatus args)
        {
            RzLogger.WriteLine(string.Format("_OnZentevikHueStatusChanged: {0}", args));

            // These two statuses are logged but never forwarded to subscribers.
            if (args == ZentevikHueStatus.DISCOVER_NEEDED || args == ZentevikHueStatus.PRESS_PUSH_LINK)
            {
                return;
            }
            RzLogger.WriteLine(string.Format("_OnZentevikHueStatusChanged:{0}", OnStatusChanged != null));
            // The lock serializes subscriber calls, so two hub messages never run the handlers at
            // the same time.
            lock (thisLock)
            {
                RzLogger.WriteLine("calling OnStatusChanged");
                OnStatusChanged?.Invoke(args);
            }
        }
        public bool Stop()
        {
            bool isSuccess = false;

            try
            {
                _hub.Connection.Stop();
                // True means the call to Stop did not throw.
                isSuccess = true;
                RzLogger.WriteLine("ZentevikHueClient: Stopped");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(ex.Message);
            }

            return isSuccess;
        }

        public bool Start()
        {
            bool isSuccess = false;

            try
            {
                // Start returns a Task that is not awaited, so true only means the start was
                // begun; a later asynchronous failure is not caught here.
                _hub.Connection.Start();
                isSuccess = true;
                RzLogger.WriteLine("ZentevikHueClient: Started");
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(ex.Message);
            }

            return isSuccess;
        }

        public bool StartAccountHub()
        {
            throw new NotImplementedException();
        }

        public bool StopAccountHub()
        {
            throw new NotImplementedException();
        }
    }
}
