using Contract.DPIStagesLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The DPI stages at the service: api/DPIStages/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class DPIStagesControllerClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public DPIStages GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<DPIStages>("DPIStages", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public bool Set(DPIStages item)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("DPIStages", item));
        }
    }
}
