/*
 * Fetches a device's LED power settings from the central service's "ledpowersettings" endpoint. It
 * builds the URL from the HttpConnectionHelper's base URL and a query with a unique task ID and
 * the device handle, then deserializes a successful response with JsonHelper. A failed status or
 * any exception gives null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.LedPowerSettingsLib;

namespace Ixtelin.Welbevia.Common
{
    public partial class LedPowerSettingsClient
    {
        private HttpConnectionHelper _http;

        public LedPowerSettingsClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<LedPowerSettings> GetByDeviceHandle(long handle)
        {
            LedPowerSettings item = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "ledpowersettings?");
                config.Payload = "taskID=" + typeof(LedPowerSettings).Name + ".getByDeviceHandle_" + Guid.NewGuid().ToString();
                // For handle 5 the payload becomes
                // taskID=LedPowerSettings.getByDeviceHandle_<guid>&DeviceHandle=5.
                config.Payload += "&DeviceHandle=" + handle;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is read; others leave item null.
                    item = new JsonHelper().JsonDeserialize<LedPowerSettings>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs context at Info and the message at Warning; null is returned afterward.
                RzLogger.WriteLine("Central - LedPowerSettingsClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }

            return item;
        }
    }
}
