using Contract.Audio.DolbySpeakerLib;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The Dolby speaker setting (the service has no controller for it yet, so the calls fail and are logged) at the service: api/DolbySpeaker/getbydevicehandle and putbyfeature.
    /// </summary>
    public partial class AudioDolbySpeakerClient
    {
        /// <summary>Sends the changed value; true when the service took it.</summary>
        public Task<bool> Set(DolbySpeaker item)
        {
            return _http.PutByFeatureAsync("DolbySpeaker", item);
        }
    }
}
