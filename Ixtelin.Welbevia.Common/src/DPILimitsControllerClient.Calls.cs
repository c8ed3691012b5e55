using Contract.DPILimitsLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The DPI limits at the service: api/DPILimits/getbydevicehandle.
    /// </summary>
    public partial class DPILimitsControllerClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public DPILimits GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<DPILimits>("DPILimits", handle));
        }
    }
}
