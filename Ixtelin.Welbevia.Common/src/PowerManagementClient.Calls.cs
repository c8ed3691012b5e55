using Contract.PowerManagementLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The power management at the service: api/PowerManagement/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class PowerManagementClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public PowerManagement GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<PowerManagement>("PowerManagement", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(PowerManagement item)
        {
            return _http.PutByFeatureAsync("PowerManagement", item);
        }
    }
}
