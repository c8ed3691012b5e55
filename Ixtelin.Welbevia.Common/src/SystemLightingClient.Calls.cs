using Contract.System.LightingLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The system lighting (brightness) at the service: api/SystemLighting/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class SystemLightingClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public SystemLighting GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<SystemLighting>("SystemLighting", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(SystemLighting item)
        {
            return _http.PutByFeatureAsync("SystemLighting", item);
        }
    }
}
