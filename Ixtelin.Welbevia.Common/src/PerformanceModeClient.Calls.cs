using Contract.System.PerformanceModeLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The system performance mode at the service: api/PerformanceMode/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class PerformanceModeClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public PerformanceMode GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<PerformanceMode>("PerformanceMode", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(PerformanceMode item)
        {
            return _http.PutByFeatureAsync("PerformanceMode", item);
        }
    }
}
