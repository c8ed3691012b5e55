using Contract.ZentevikHue;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.HueModel
{
    public partial class ZentevikHueHttpClient
    {
        /// <summary>
        /// Makes sure the status hub client is listening (ZentevikHueClient), so the answers to
        /// this client's requests reach the screens.
        /// </summary>
        private void Start()
        {
            ZentevikHueClient.Instance();
        }

        /// <summary>Asks the service for the current Hue status; it arrives on the hub.</summary>
        public async void QueryStatus()
        {
            try
            {
                HttpResponseMessage response = await _http.Connection.GetAsync(EndpointHelper._status, new Dictionary<string, string>());
                if (!response.IsSuccessStatusCode)
                {
                    RzLogger.WriteLine("BACKEND - HueClient: QueryStatus", response.StatusCode.ToString());
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - HueClient: Exception in QueryStatus" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>The paired bridge, with its entertainment groups; null when there is none or the call fails.</summary>
        public Bridge GetBridge()
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<Bridge>(EndpointHelper._bridge));
        }
    }
}
