using Contract.LogoLightingEffectLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The logo lighting calls on api/LogoLightingEffect.</summary>
    public partial class LogoLightingClient
    {
        /// <summary>
        /// Fills effect with the service's logo effect for effect's device and profile
        /// (getbydeviceprofile); false, leaving it, when there is none.
        /// </summary>
        public bool Get(ref LogoLightingEffect effect)
        {
            LogoLightingEffect request = effect;
            LogoLightingEffect result = HttpConnectionHelper.RunSync(() => _http.SendAsync<LogoLightingEffect>(HttpMethod.Post, "api/LogoLightingEffect/getbydeviceprofile", request));
            if (result == null)
                return false;
            effect = result;
            return true;
        }

        public bool Set(LogoLightingEffect effect)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("LogoLightingEffect", effect));
        }
    }
}
