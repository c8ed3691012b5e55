/*
 * Gets a device's acceleration settings by handle through a GET to api/Basic/Acceleration. The
 * handle is appended as decimal text, so handle 7 requests api/Basic/Acceleration?handle=7, and a
 * null or failed response returns a new default BasicAcceleration.
 */
using Contract.Basic.Acceleration;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class BasicAccelerationControllerClient
    {
        private HttpConnectionHelper _http;

        public BasicAccelerationControllerClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<BasicAcceleration> GetByDeviceHandle(long handle)
        {
            BasicAcceleration result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/Basic/Acceleration?handle=" + handle);

            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<BasicAcceleration>();
            }
            else
            {
                result = new BasicAcceleration();
            }

            return result;
        }
    }
}
