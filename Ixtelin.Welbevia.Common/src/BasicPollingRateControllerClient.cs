/*
 * Retrieves a device's polling rate by handle with a GET to api/Basic/PollingRate and deserializes
 * a successful body into BasicPollingRate.
 */
using Feature.Basic.PollingRate;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class BasicPollingRateControllerClient
    {
        private HttpConnectionHelper _http;

        public BasicPollingRateControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
        public async Task<BasicPollingRate> GetByDeviceHandle(long handle)
        {
            BasicPollingRate result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/Basic/PollingRate?handle=" + handle);

            // On a null response or an error status, a fresh default BasicPollingRate is returned,
            // so this branch never gives the caller null.
            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<BasicPollingRate>();
            }
            else
            {
                result = new BasicPollingRate();
            }

            return result;
        }
    }
}
