using Contract.Basic.LedPowerSettings;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The basic LED power settings (the service has no controller for it yet, so the calls fail and are logged) at the service: api/BasicLedPowerSettings/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class BasicLedPowerSettingsClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public BasicLedPowerSettings GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<BasicLedPowerSettings>("BasicLedPowerSettings", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(BasicLedPowerSettings item)
        {
            return _http.PutByFeatureAsync("BasicLedPowerSettings", item);
        }
    }
}
