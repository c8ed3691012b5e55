using Contract.Audio.DolbySpeakerLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The Dolby speaker setting at the service's Audio controller: GET api/Audio/DolbySpeaker?handle=N
    /// reads it, PUT api/Audio/DolbySpeaker (the setting in the body) writes it.
    /// </summary>
    public partial class AudioDolbySpeakerClient
    {
        /// <summary>Sends the changed value to the route GetByDeviceHandle reads; true when the service took it.</summary>
        public Task<bool> Set(DolbySpeaker item)
        {
            return _http.SendAsync(System.Net.Http.HttpMethod.Put, "api/Audio/DolbySpeaker", item);
        }
    }
}
