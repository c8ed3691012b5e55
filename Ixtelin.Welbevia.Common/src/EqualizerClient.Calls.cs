using Contract.Audio.EqualizerLib;
using Ixtelin.Welbevia.Network;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class EqualizerClient
    {
        /// <summary>
        /// Sends the equalizer as GetByDeviceHandle reads it ("audio/equalizer?", task set, which
        /// is the service's putbyfeature); false when it is not taken.
        /// </summary>
        public Task<bool> Set(Equalizer equalizer)
        {
            EndpointConfig config = _http.GetEndpointConfig(_http.GetBaseUrl(), "audio/equalizer?");
            config.Payload = "taskID=" + typeof(Equalizer).Name + ".set_" + Guid.NewGuid().ToString();
            return _http.SendAsync(System.Net.Http.HttpMethod.Put, _http.SetEndpointUrl(config).ToString(), equalizer);
        }
    }
}
