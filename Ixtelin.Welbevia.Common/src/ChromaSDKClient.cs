/*
 * Calls the ChromaSDK endpoints of the HTTP service: one method reads the ChromaSDK object, and
 * the other posts a global on/off state.
 */
using Contract.ChromaSDKLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class ChromaSDKClient
    {
        private HttpConnectionHelper _http;

        public ChromaSDKClient()
        {
            _http = new HttpConnectionHelper();
        }
        
        public async Task<ChromaSDK> GetList()
        {
            ChromaSDK result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/ChromaSDK/getchromasdk");

            // Failure leaves result null here, unlike the device clients, which return a default
            // object.
            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<ChromaSDK>();
            }

            return result;
        }

        public async Task SetGlobalState(bool state)
        {
            // bool.ToString makes true post state=True, and the response is not inspected.
            var httpRespond = await _http.PostCallAsync("ChromaSDK/setglobalstate", "state=" + state);
        }
    }
}
