using Contract.DedicatedMatPowerIndicatorLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The mat power indicator at the service: api/DedicatedMatPowerIndicator/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class PowerIndicatorClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public Task<DedicatedMatPowerIndicator> GetByDeviceHandle(long handle)
        {
            return _http.GetByDeviceHandleAsync<DedicatedMatPowerIndicator>("DedicatedMatPowerIndicator", handle);
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(DedicatedMatPowerIndicator item)
        {
            return _http.PutByFeatureAsync("DedicatedMatPowerIndicator", item);
        }
    }
}
