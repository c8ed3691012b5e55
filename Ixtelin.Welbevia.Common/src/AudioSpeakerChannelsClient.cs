/*
 * Requests the speaker channel layout for one device handle through its own HTTP helper and
 * deserializes a successful body into SpeakerChannels.
 */
using Contract.Audio.SpeakerChannelsLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class AudioSpeakerChannelsClient
    {
        private HttpConnectionHelper _http;

        public AudioSpeakerChannelsClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<SpeakerChannels> GetByDeviceHandle(long handle)
        {
            SpeakerChannels result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/SpeakerChannels/getbydevicehandle?handle=" + handle);

            // A missing response or an error status falls back to a default-constructed object, so
            // callers get an instance instead of null.
            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<SpeakerChannels>();
            }
            else
            {
                result = new SpeakerChannels();
            }

            return result;
        }
    }
}
