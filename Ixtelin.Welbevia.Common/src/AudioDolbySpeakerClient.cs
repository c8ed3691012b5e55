/*
 * Fetches the Dolby speaker settings of one device from the HTTP service by its handle. A null
 * response or a non-success status yields a new default DolbySpeaker, so that failure path never
 * hands the caller null.
 */
using Contract.Audio.DolbySpeakerLib;
using System;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    public partial class AudioDolbySpeakerClient
    {
        private HttpConnectionHelper _http;

        public AudioDolbySpeakerClient()
        {
            _http = new HttpConnectionHelper();
        }

        public async Task<DolbySpeaker> GetByDeviceHandle(long handle)
        {
            DolbySpeaker result = null;

            var httpRespond = await _http.SendHttpGetMessage("api/Audio/DolbySpeaker?handle=" + handle);

            if (httpRespond != null && httpRespond.IsSuccessStatusCode)
            {
                result = await httpRespond.GetItemAsync<DolbySpeaker>();
            }
            else
            {
                result = new DolbySpeaker();
            }

            return result;
        }
    }
}
