/*
 * Fetches a device's LED brightness from the central service's "ledbrightness" endpoint. It builds
 * the URL from the HttpConnectionHelper's base URL and a query with a unique task ID and the
 * device handle, then deserializes a successful response with JsonHelper. A failed status or any
 * exception gives null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.LedBrightnessLib;

namespace Ixtelin.Welbevia.Common
{
    public class LedBrightnessClient
    {
        private HttpConnectionHelper _http;

        public LedBrightnessClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<LedBrightness> GetByDeviceHandle(long handle)
        {
            LedBrightness ledBrightness = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "ledbrightness?");
                config.Payload = "taskID=" + typeof(LedBrightness).Name + ".getByDeviceHandle_" + Guid.NewGuid().ToString();
                // For handle 3 the payload becomes
                // taskID=LedBrightness.getByDeviceHandle_<guid>&DeviceHandle=3.
                config.Payload += "&DeviceHandle=" + handle;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is read; other statuses leave the result null.
                    ledBrightness = new JsonHelper().JsonDeserialize<LedBrightness>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs context at Info and the message at Warning; null is returned afterward.
                RzLogger.WriteLine("Central - LedBrightnessClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }

            return ledBrightness;
        }
    }
}
