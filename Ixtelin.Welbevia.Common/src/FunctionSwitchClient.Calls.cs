using Contract.System.FunctionSwitchLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The function-key switch at the service: api/FunctionSwitch/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class FunctionSwitchClient
    {
        /// <summary>The device's current value; null when the service cannot give it.</summary>
        public FunctionSwitch GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<FunctionSwitch>("FunctionSwitch", handle));
        }

        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(FunctionSwitch item)
        {
            return _http.PutByFeatureAsync("FunctionSwitch", item);
        }
    }
}
