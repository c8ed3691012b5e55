using Contract.PollingRateLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The polling rate at the service: api/PollingRate/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class PollingRateControllerClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public Task<PollingRate> GetByDeviceHandle(long handle)
        {
            return _http.GetByDeviceHandleAsync<PollingRate>("PollingRate", handle);
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(PollingRate item)
        {
            return _http.PutByFeatureAsync("PollingRate", item);
        }
    }
}
