/*
 * Fetches acceleration data for a device handle over HTTP through the helper's device client and
 * turns the JSON reply into an Acceleration object, giving null on any failure.
 */
using Newtonsoft.Json;
using Ixtelin.Welbevia.Logging;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public class AccelerationControllerClient
    {
        /// <summary>
        /// Backing field for SelectedProfileID; no other code in this class reads it, so setting it
        /// does not change what GetByDeviceHandle requests.
        /// </summary>
        private Guid selectedProfileID;
        private HttpConnectionHelper _http;

        public Guid SelectedProfileID
        {
            get
            {
                return selectedProfileID;
            }

            set
            {
                selectedProfileID = value;
            }
        }

        public AccelerationControllerClient()
        {
            _http = new HttpConnectionHelper();            
        }

        /// <summary>
        /// Builds a relative path from the handle, so handle 42 requests
        /// api/v1/acceleration/handle/42 against the device client's base address. It returns null
        /// for a non-success status and for a thrown network or JSON error, so callers cannot tell
        /// these apart.
        /// </summary>
        public async Task<Contract.AccelerationLib.Acceleration> GetByDeviceHandle(long handle)
        {
            try
            {
                var response = await _http.DeviceClient.GetAsync("api/v1/acceleration/handle/" + handle);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<Contract.AccelerationLib.Acceleration>(await response.Content.ReadAsStringAsync());
                }
            }
            catch(Exception e)
            {
                RzLogger.WriteLine(e.ToString());
                return null;
            }         
         
            return null;
        }        
    }
}
