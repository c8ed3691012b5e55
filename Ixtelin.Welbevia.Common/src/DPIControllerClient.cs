/*
 * Reads and writes a device's DPI settings through the central HTTP service's "dpi" endpoint. Each
 * call gets the base URL from the shared HttpConnectionHelper and adds a query payload with a
 * fresh task ID. It then sends the request through the helper's CentralHttpClient. Any exception
 * becomes two log lines and a null or false result, so callers learn of failure from the return
 * value.
 */
using Contract.DPILib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class DPIControllerClient
    {
        /// <summary>
        /// Created once in the constructor and reused by every request this client makes.
        /// </summary>
        private HttpConnectionHelper _http;

        public DPIControllerClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<DPI> GetByDeviceHandle(long handle)
        {
            DPI item = null;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "dpi?");
                // The task ID is the type name, the operation and a new GUID; for handle 42 the
                // payload becomes taskID=DPI.getByDeviceHandle_<guid>&DeviceHandle=42.
                config.Payload = "taskID=" + typeof(DPI).Name + ".getByDeviceHandle_" + Guid.NewGuid().ToString();
                config.Payload += "&DeviceHandle=" + handle;

                HttpResponseMessage response = await _http.CentralHttpClient.GetAsync(_http.SetEndpointUrl(config));
                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is deserialized; any other status leaves item null,
                    // the same result an exception gives.
                    item = new JsonHelper().JsonDeserialize<DPI>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
                // Logs the context at Info and the message at Warning, then falls through to
                // return null.
                RzLogger.WriteLine("Central - DPIControllerClient: Exception in GetByDeviceHandle", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }
            return item;
        }

        public async Task<bool> SetAsync(DPI dpi)
        {
            // Starts false so that an exception anywhere in the try also yields false.
            bool isSuccess = false;
            try
            {
                EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "dpi?");
                config.Payload = "taskID=" + typeof(DPI).Name + ".set_" + Guid.NewGuid().ToString();

                // The DPI object goes JSON-encoded in the PUT body; the query carries only the
                // task ID.
                HttpResponseMessage httpResponseMessage = await _http.CentralHttpClient.PutAsync(
                    _http.SetEndpointUrl(config), _http.JSON_EncodedContent(dpi));
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("Central - DPIControllerClient: Exception in SetAsync", BackEnd.BackEndLogger.Severity.Info);
                RzLogger.WriteLine(e.Message, BackEnd.BackEndLogger.Severity.Warning);
            }
            return isSuccess;
        }
    }
}
