/*
 * Wraps one SignalR HubConnection whose URL joins the "uri" and "signalr_route" settings;
 * disposing the helper disposes the connection.
 */
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Configuration;

namespace Ixtelin.Welbevia.Common
{
    public class HubConnectionHelper : IDisposable
    {
        public HubConnection Connection { get; set; } = null;

        public HubConnectionHelper()
        {
            string uri = ConfigurationManager.AppSettings["uri"];
            string signalRRoute = ConfigurationManager.AppSettings["signalr_route"];
            // false turns off the default /signalr suffix, so signalr_route must supply the whole
            // path.
            this.Connection = new HubConnection(uri + signalRRoute, false);
        }

        public void Dispose()
        {
            this.Connection.Dispose();
        }
    }
}
