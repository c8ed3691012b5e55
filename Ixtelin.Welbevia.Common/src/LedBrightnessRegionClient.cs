/*
 * Fetches LED brightness for one region of a device from the "ledbrightnessregion" endpoint. The
 * query carries a unique task ID, the device handle and the region number. A successful body is
 * deserialized with JsonHelper. A failed status or any exception gives null after logging.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.LedBrightnessRegionLib;

namespace Ixtelin.Welbevia.Common
{
    public class LedBrightnessRegionClient
    {
        private HttpConnectionHelper _http;

        public LedBrightnessRegionClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<LedBrightnessRegion> GetByDeviceHandleAndRegion(long handle, uint region)
        {
            LedBrightnessRegion ledBrightness = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "ledbrightnessregion?");
                config.Payload = "taskID=" + typeof(LedBrightnessRegion).Name + ".getByDeviceHandleAndRegion_" + Guid.NewGuid().ToString();
                // For handle 3 and region 1 the payload becomes
                // taskID=LedBrightnessRegion.getByDeviceHandleAndRegion_<guid>&DeviceHandle=3&Region=1.
                config.Payload += "&DeviceHandle=" + handle + "&Region=" + region;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is read; any other status leaves the result null.
                    ledBrightness = new JsonHelper().JsonDeserialize<LedBrightnessRegion>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs context at Info and the message at Warning before returning null.
                RzLogger.WriteLine("Central - LedBrightnessRegionClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }

            return ledBrightness;
        }
    }
}
