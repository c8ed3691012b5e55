using Contract.PowerSwitchLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The power switch at the service: api/PowerSwitch/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class PowerSwitchClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public PowerSwitch GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<PowerSwitch>("PowerSwitch", handle));
        }
    }
}
