/*
 * Writes one speaker channel of a device to the service by HTTP PUT, with the handle in the query
 * and the channel as the body.
 */
using Contract.Audio.SpeakerChannelsLib;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class AudioSpeakerChannelsClient
    {
        /// <summary>Sets one channel of the device (api/SpeakerChannels/putbyfeature?handle=N).</summary>
        public Task<bool> Set(long handle, SpeakerChannel channel)
        {
            // The long handle is appended as its decimal text, and the returned task is handed
            // straight to the caller without being awaited here.
            return _http.SendAsync(HttpMethod.Put, "api/SpeakerChannels/putbyfeature?handle=" + handle, channel);
        }
    }
}
