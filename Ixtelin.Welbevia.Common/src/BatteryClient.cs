/*
 * Reads battery information for a device handle from the HTTP service; for example, handle 5
 * becomes api/Battery/getbydevicehandle?handle=5. On a null response or a failure status it
 * returns a new default Battery instead of null.
 */
using Contract.BatteryLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class BatteryClient
    {
        private HttpConnectionHelper _http;

        public BatteryClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<Battery> GetByDeviceHandle(long handle)
        {
            Battery result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/Battery/getbydevicehandle?handle=" + handle);

            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<Battery>();
            }
            else
            {
                result = new Battery();
            }

            return result;
        }
    }
}
