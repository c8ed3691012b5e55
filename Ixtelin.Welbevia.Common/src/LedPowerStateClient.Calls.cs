using Contract.LedPowerStateLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The LED power state at the service: api/LedPowerState/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class LedPowerStateClient
    {
        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(LedPowerState item)
        {
            return _http.PutByFeatureAsync("LedPowerState", item);
        }
    }
}
