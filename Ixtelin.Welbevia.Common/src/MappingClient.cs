using Newtonsoft.Json;
using Contract.Common;
using Contract.MappingsLib;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Client that fetches the key mapping for one device from the local service.
    /// </summary>
    public partial class MappingClient
    {
        /// <summary>
        /// Connection Variable
        /// </summary>
        private HttpConnectionHelper _http;

        /// <summary>
        /// Create MappingClient object.
        /// </summary>
        public MappingClient()
        {
            _http = new HttpConnectionHelper();
        }
        
        /// <summary>
        /// Get mapping by device key mapping.
        /// </summary>
        /// <param name="handle">Device handle</param>
        /// <returns>Mapping of given device handle</returns>
        public async Task<Mappings> GetByDeviceHandleAsync(long handle)
        {
            // The handle goes as the query argument of the service's getbydevicehandle action.
            HttpResponseMessage response = await _http.GetCallAsync("Mappings/getbydevicehandle?handle=" + handle);

            if (response.IsSuccessStatusCode)
            {
                // ConfigureAwait(false) lets deserialization run off the caller's context, so any
                // code after the await cannot touch UI objects.
                string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                return JsonConvert.DeserializeObject<Mappings>(content);
            }
            else
            {
                // Null means the request failed, not that the device has no mapping.
                return null;
            }
        }
    }
}
