/*
 * Sends commands to the Hue backend over HTTP. Each command is a GET to an EndpointHelper route,
 * with its arguments passed as a string-keyed dictionary. Every instance creates its own
 * HttpConnectionHelper and calls Start in its constructor, and the hub client builds a new
 * instance for each status query.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using Contract.ZentevikHue;
using System.Net.Http;
using System.Threading.Tasks;
using Contract.Common;

namespace Ixtelin.Welbevia.HueModel
{
    public partial class ZentevikHueHttpClient
    {
        private HttpConnectionHelper _http;

        public ZentevikHueHttpClient()
        {
            _http = new HttpConnectionHelper();
            Start();
        }

        /// <summary>
        /// async void, so callers cannot await it; any exception is logged rather than rethrown;
        /// the response is not checked.
        /// </summary>
        public async void Discover()
        {
            try
            {
                HttpResponseMessage response = await _http.Connection.GetAsync(EndpointHelper._discover, null);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - HueClient: Exception in Discover" + Environment.NewLine + ex.ToString());
            }
        }

        public async Task Unpair()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Unlike the other commands here, this one has no try/catch. Any failure faults the
            // returned Task and reaches whoever awaits it.
            HttpResponseMessage response = await _http.Connection.GetAsync(EndpointHelper._unpair, dictionary);
        }

        public async void SelectGroup(EntertainmentGroup group)
        {
            try
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // A null group throws NullReferenceException here, and that exception is logged by
                // the catch below.
                dictionary.Add("group", group.ID);
                var response = await _http.Connection.GetAsync(EndpointHelper._select, dictionary);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - HueClient: Exception in SelectGroup" + Environment.NewLine + ex.ToString());
            }
        }

        public async Task PutIsBridgeLightingEnabledAsync(bool bridgelighting)
        {
            try
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // bool.ToString yields "True" or "False", capitalized.
                dictionary.Add("bridgelighting", bridgelighting.ToString());
                var response = await _http.Connection.GetAsync(EndpointHelper._bridgelighting, dictionary);
            }
            catch
            {
            }
        }
    }
}
