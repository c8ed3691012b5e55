/*
 * Keeps one connection to the SignalR hub "LightingEffectsHub" and fetches a device's frame pixels
 * from it. Unlike DeviceEventsClient, creating the single instance also starts the connection and
 * blocks until it opens, and no server callbacks are bound. When the connection closes, the
 * handler disposes it, waits 500 ms, then builds and starts a new one, and GetFrame calls through
 * whichever proxy is current.
 */
using Microsoft.AspNet.SignalR.Client;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contract.Common;
using Ixtelin.Welbevia.Logging;
using Contract.LightingEffectsLib;
using System;

namespace Ixtelin.Welbevia.Common
{
    public class LightingsHub : IHubClient
    {
        private HubConnectionHelper _hub = null;
        private IHubProxy _hubProx = null;
        #region Singelton
        private static LightingsHub _instance = null;
        public static LightingsHub Instance()
        {
            if (_instance == null)
            {
                _instance = new LightingsHub();
            }
            return _instance;
        }
        #endregion

        private LightingsHub()
        {
            InitConnection();

        }
        private void InitConnection()
        {
            _hub = new HubConnectionHelper();
            _hubProx = _hub.Connection.CreateHubProxy("LightingEffectsHub");
            this._hub.Connection.Closed += new Action(Connection_Closed);
            Start();
        }

        /// <summary>
        /// Any exception during the rebuild is logged, and no further retry is made from here.
        /// </summary>
        private void Connection_Closed()
        {
            try
            {
                _hub?.Dispose();
                RzLogger.WriteLine(String.Format("LightingsHub Connection_Closed: Disconnected, retrying to reconnect..."));
                System.Threading.Thread.Sleep(500);
                InitConnection();
                Start();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(String.Format("LightingsHub Connection_Closed: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Blocks on the start task, so true means the connection actually opened. Failures,
        /// wrapped by Wait in an AggregateException, are logged and return false.
        /// </summary>
        public bool Start()
        {
            bool bResult = false;
            try
            {
                _hub.Connection.Start().Wait();
                bResult = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - LightingsHub: Exception in LightingsHub" + Environment.NewLine + ex.ToString());
            }
            return bResult;
        }

        public bool Stop()
        {
            bool bResult = false;
            try
            {
                _hub.Connection.Stop();
                bResult = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine(ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Calls the hub method GetListFramePixel for the device. Any failure, including a closed
        /// connection, returns null instead of throwing, so callers must check for null.
        /// </summary>
        public async Task<List<Contract.LightingEffectsLib.FramePixel>> GetFrame(Device device)
        {
            try
            {
                List<Contract.LightingEffectsLib.FramePixel> framePixels = await _hubProx.Invoke<List<Contract.LightingEffectsLib.FramePixel>>("GetListFramePixel", device);
                return framePixels;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
