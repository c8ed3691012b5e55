/*
 * Exposes speaker sound normalization through the Web API actions getall, getbydevicehandle and
 * putbyfeature. Each action delegates to a generic helper on the base controller, which uses the
 * injected factory to build the matching command.
 */
using System.Collections.Generic;
using System.Web.Http;

using Common.Configurator;
using Common.Internal;

using Contract.Audio.SpeakerSoundNormalizationLib;

using Controller.BaseController;

namespace Controller.SpeakerSoundNormalizationLib
{
    public class SpeakerSoundNormalizationController : BaseAdvancedFeatureController<SpeakerSoundNormalizationCommandFactory>
    {
        public SpeakerSoundNormalizationController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<SpeakerSoundNormalizationCommandFactory> factory) 
            : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<SpeakerSoundNormalization, List<SpeakerSoundNormalization>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The manager turns the numeric handle into a device before the command is built, and
            // the lookup result is passed straight on to DoGetByDevice.
            var device = _manager.FindDevice(handle);

            return DoGetByDevice<SpeakerSoundNormalization, SpeakerSoundNormalization>(device);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]SpeakerSoundNormalization item)
        {
            return DoPutByFeature<SpeakerSoundNormalization, bool>(item);
        }
    }
}
