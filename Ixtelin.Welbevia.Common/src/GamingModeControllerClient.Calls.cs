using Contract.GamingModeLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The gaming mode at the service: api/GamingMode/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class GamingModeControllerClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public GamingMode GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<GamingMode>("GamingMode", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(GamingMode item)
        {
            return _http.PutByFeatureAsync("GamingMode", item);
        }
    }
}
