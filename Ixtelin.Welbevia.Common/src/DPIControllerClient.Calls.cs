using Contract.DPILib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The DPI at the service: api/DPI/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class DPIControllerClient
    {
        /// <summary>Sends the changed value; true when the service took it.</summary>
        public bool Set(DPI item)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("DPI", item));
        }
    }
}
