/*
 * Fetches a device's equalizer settings from the central service's "audio/equalizer" endpoint. It
 * builds the URL from the HttpConnectionHelper's base URL and a query with a unique task ID and
 * the device handle, then deserializes a successful response with JsonHelper. Any exception is
 * logged and the result stays null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.Audio.EqualizerLib;

namespace Ixtelin.Welbevia.Common
{
    public partial class EqualizerClient
    {
        private HttpConnectionHelper _http;

        public EqualizerClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<Equalizer> GetByDeviceHandle(long handle)
        {
            Equalizer eqItem = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "audio/equalizer?");
                config.Payload = "taskID=" + typeof(Equalizer).Name + ".getByDeviceHandle_" + Guid.NewGuid().ToString();
                // For handle 7 the payload becomes
                // taskID=Equalizer.getByDeviceHandle_<guid>&DeviceHandle=7.
                config.Payload += "&DeviceHandle=" + handle;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is read; any other status returns null, the same as a
                    // failure.
                    eqItem = new JsonHelper().JsonDeserialize<Equalizer>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs context at Info and the message at Warning; the method still returns null.
                RzLogger.WriteLine("Central - EqualizerClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }

            return eqItem;
        }
    }
}
