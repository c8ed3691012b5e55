using Contract.LedPowerSettingsLib;
using Ixtelin.Welbevia.Network;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class LedPowerSettingsClient
    {
        /// <summary>
        /// Sends the settings as GetByDeviceHandle reads them ("ledpowersettings?", task set,
        /// which is the service's putbyfeature); false when they are not taken.
        /// </summary>
        public Task<bool> Set(LedPowerSettings settings)
        {
            EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "ledpowersettings?");
            config.Payload = "taskID=" + typeof(LedPowerSettings).Name + ".set_" + Guid.NewGuid().ToString();
            return _http.SendAsync(HttpMethod.Put, _http.SetEndpointUrl(config).ToString(), settings);
        }
    }
}
