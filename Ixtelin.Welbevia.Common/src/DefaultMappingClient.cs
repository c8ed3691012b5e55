/*
 * Fetches the default mappings for one device handle with a GET to
 * api/DefaultMappings/getbydevicehandle. If the response is null or its status is not a success, a
 * new empty DefaultMappings is returned, so the failure branch never yields null.
 */
using Contract.DefaultMappingsLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class DefaultMappingClient
    {
        private HttpConnectionHelper _http;

        public DefaultMappingClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<DefaultMappings> GetByDeviceHandle(long handle)
        {
            DefaultMappings result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/DefaultMappings/getbydevicehandle?handle=" + handle);

            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<DefaultMappings>();
            }
            else
            {
                result = new DefaultMappings();
            }

            return result;
        }
    }
}
