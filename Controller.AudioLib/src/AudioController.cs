using Common.Configurator;
using Common.Internal;
using Contract.Audio.DolbySpeakerLib;
using Contract.Audio.EqualizerLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.AudioLib
{
    /// <summary>
    /// Serves the audio settings the clients reach under api/Audio/{feature}: the Dolby speaker
    /// (AudioDolbySpeakerClient: api/Audio/DolbySpeaker?handle=N, PUT api/Audio/DolbySpeaker) and
    /// the equalizer (EqualizerClient: api/audio/equalizer/getbydevicehandle?taskID=..&amp;handle=N,
    /// PUT api/audio/equalizer/putbyfeature?taskID=..). The feature is the route's {action}; the
    /// HTTP verb picks the read or the write. The task name the equalizer client puts in {id} only
    /// names the call: it is not bound, so it neither selects nor rejects an action.
    /// </summary>
    public class AudioController : BaseAdvancedFeatureController<AudioCommandFactory>
    {
        #region Constructor

        public AudioController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<AudioCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/Audio/DolbySpeaker?handle=N
        /// </summary>
        [ActionName("DolbySpeaker")]
        [HttpGet]
        public IHttpActionResult DolbySpeaker(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DolbySpeaker, DolbySpeaker>(device);
        }

        /// <summary>
        /// PUT api/Audio/DolbySpeaker, the setting in the body.
        /// </summary>
        [ActionName("DolbySpeaker")]
        [HttpPut]
        public IHttpActionResult DolbySpeaker([FromBody] DolbySpeaker item)
        {
            // bool is the result type PutActiveDolbySpeakerCommand gives.
            return DoPutByFeature<DolbySpeaker, bool>(item);
        }

        /// <summary>
        /// GET api/Audio/equalizer/getbydevicehandle?handle=N
        /// </summary>
        [ActionName("equalizer")]
        [HttpGet]
        public IHttpActionResult Equalizer(long handle)
        {
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<Equalizer, Equalizer>(device);
        }

        /// <summary>
        /// PUT api/Audio/equalizer/putbyfeature, the equalizer in the body.
        /// </summary>
        [ActionName("equalizer")]
        [HttpPut]
        public IHttpActionResult Equalizer([FromBody] Equalizer item)
        {
            return DoPutByFeature<Equalizer, bool>(item);
        }
    }
}
