/*
 * Fetches a device's logo lighting effect from the central service's "logolightingeffect"
 * endpoint. It builds the URL from the HttpConnectionHelper's base URL and a query with a unique
 * task ID and the device handle, then deserializes a successful response with JsonHelper. A failed
 * status or any exception gives null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.LogoLightingEffectLib;

namespace Ixtelin.Welbevia.Common
{
    public partial class LogoLightingClient
    {
        private HttpConnectionHelper _http;

        public LogoLightingClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<LogoLightingEffect> GetByDeviceHandle(long handle)
        {
            LogoLightingEffect logoEffect = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "logolightingeffect?");
                config.Payload = "taskID=" + typeof(LogoLightingEffect).Name + ".getByDeviceHandle_" + Guid.NewGuid().ToString();
                // For handle 5 the payload becomes
                // taskID=LogoLightingEffect.getByDeviceHandle_<guid>&DeviceHandle=5.
                config.Payload += "&DeviceHandle=" + handle;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is read; others leave the result null.
                    logoEffect = new JsonHelper().JsonDeserialize<LogoLightingEffect>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs context at Info and the message at Warning; null is returned afterward.
                RzLogger.WriteLine("Central - LogoLightingClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }

            return logoEffect;
        }
    }
}
