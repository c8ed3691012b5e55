/*
 * Keeps a SignalR connection to the hub "ApplicationEventsHub" and turns each server call
 * "OnChromaSDKAppUpdated" into a raise of OnChromSDKAppUpdated. The constructor builds and starts
 * the connection. Each Closed event throws that connection away and builds a fresh one through
 * InitConnection. Start and Stop share the volatile _stopped flag with the Closed handler, so a
 * close caused by Stop is the only one that ends the reconnect loop. A later Start clears the flag
 * again.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Ixtelin.Welbevia.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// SignalR client for ApplicationEventsHub; it relays lighting-app update notices and
    /// reconnects itself whenever the connection closes, unless Stop was called.
    /// </summary>
    public class ApplicationEventsClient : IHubClient
    {
        private HubConnectionHelper _hub;
        private IHubProxy _hubProx;
        /// <summary>
        /// Volatile because the Closed handler reads it on whatever thread raises the event, while
        /// Start and Stop write it from their callers' threads.
        /// </summary>
        private volatile bool _stopped;

        public event ChromSDKAppUpdated OnChromSDKAppUpdated;

        public delegate Task ChromSDKAppUpdated();

        public ApplicationEventsClient()
        {
            InitConnection();
        }


        private void InitConnection()
        {
            try
            {
                _hub = new HubConnectionHelper();
                _hubProx = _hub.Connection.CreateHubProxy("ApplicationEventsHub");
                // The server method is bound before Start, so a call that arrives right after the
                // connection opens is already routed.
                _hubProx.On("OnChromaSDKAppUpdated", _OnChromaSDKAppUpdate);
                // The task from Start is not awaited, so only a synchronous throw reaches the
                // catch below. A start that fails later surfaces through the connection instead.
                _hub.Connection.Start();
                // Each InitConnection subscribes on its own new connection, so every reconnect
                // carries the handler forward.
                _hub.Connection.Closed += Connection_Closed;
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - ApplicationEventsClient: Exception in InitConnection" + Environment.NewLine + e.ToString());
            }

        }

        /// <summary>
        /// Reconnects on every close except one caused by Stop.
        /// The retry waits 500 ms and blocks the thread that raised Closed.
        /// </summary>
        private void Connection_Closed()
        {
            try
            {
                if (_stopped)
                    return;
                // The old helper is disposed before InitConnection replaces _hub and _hubProx with
                // new ones.
                _hub?.Dispose();
                RzLogger.WriteLine("ApplicationEventsClient Connection_Closed: Disconnected, retrying to reconnect...");
                Thread.Sleep(500);
                InitConnection();
            }
            catch (Exception e)
            {
                RzLogger.WriteLine($"ApplicationEventsClient Connection_Closed: {e.Message}");
            }

        }

        /// <summary>
        /// Returns false without touching the connection. Callers that go through IHubClient never
        /// start the hub this way.
        /// </summary>
        bool IHubClient.Start()
        {
            return false;
        }

        public async Task<bool> Start()
        {
            bool started = false;
            try
            {
                // Cleared before starting so that a later close is reconnected again after an
                // earlier Stop.
                _stopped = false;
                await _hub.Connection.Start();
                started = true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                RzLogger.WriteLine("BACKEND - ApplicationEventsClient: Exception in Start" + Environment.NewLine + ex.ToString());
            }

            return started;
        }

        public bool Stop()
        {
            bool stopped = false;
            try
            {
                // Set before stopping because Stop raises Closed, and the handler must already see
                // the flag to skip the reconnect.
                _stopped = true;
                _hub.Connection.Stop();
                stopped = true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                RzLogger.WriteLine("BACKEND - ApplicationEventsClient: Exception in Stop" + Environment.NewLine + ex.ToString());
            }
            return stopped;
        }

        private void _OnChromaSDKAppUpdate()
        {
            try
            {
                // A handler's Task is not awaited, so only exceptions thrown before a handler's
                // first await are caught here.
                this.OnChromSDKAppUpdated?.Invoke();
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("BACKEND - ApplicationEventsClient: Exception in _OnChromaSDKAppUpdate" + Environment.NewLine + e.ToString());
            }
        }

        /// <summary>
        /// Neither account-hub method does anything. Both report false.
        /// </summary>
        public bool StartAccountHub()
        {
            return false;
        }

        public bool StopAccountHub()
        {
            return false;
        }

    }
}
