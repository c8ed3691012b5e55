using Contract.SwapMouseButtonsLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The swapped mouse buttons at the service: api/SwapMouseButtons/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class SwapMouseButtonsClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public SwapMouseButtons GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<SwapMouseButtons>("SwapMouseButtons", handle));
        }
    }
}
