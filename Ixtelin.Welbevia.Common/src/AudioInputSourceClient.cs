/*
 * Reads a device's input source from the HTTP service by device handle, sending a GET such as
 * api/InputSource/getbydevicehandle?handle=42. When no response comes back or the status is not a
 * success, it returns a new empty InputSource rather than null.
 */
using Contract.Audio.InputSourceLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class AudioInputSourceClient
    {
        private HttpConnectionHelper _http;

        public AudioInputSourceClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<InputSource> GetByDeviceHandle(long handle)
        {
            InputSource result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/InputSource/getbydevicehandle?handle=" + handle);

            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<InputSource>();
            }
            else
            {
                result = new InputSource();
            }

            return result;
        }
    }
}
