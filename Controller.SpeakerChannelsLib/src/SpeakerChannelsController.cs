/*
 * Exposes SpeakerChannels through three Web API actions: list all, read by device handle, and
 * update one channel on a device. Handle-based actions look the device up through the injected
 * manager, then pass typed work to the base class's Do methods.
 */
using System.Collections.Generic;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Common;
using Controller.BaseController;
using Controller.SpeakerChannelsLib.Commands;

namespace Controller.SpeakerChannelsLib
{
    public class SpeakerChannelsController : BaseAdvancedFeatureController<SpeakerChannelsCommandFactory>
    {
        public SpeakerChannelsController(ITextLogger logger,
            IConfiguratorManager manager, ICommandFactory<SpeakerChannelsCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<SpeakerChannels, List<SpeakerChannels>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<SpeakerChannels, SpeakerChannels>(device);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put(long handle, [FromBody]SpeakerChannel item)
        {
            var device = _manager.FindDevice(handle);
            // The body holds a single SpeakerChannel, so it is wrapped in a new SpeakerChannels
            // bound to the found device to match the put command's item type.
            var fullitem = new SpeakerChannels();
            fullitem.Device = device;
            fullitem.SpeakerChannelList.Add(item);
            return DoPutByFeature<SpeakerChannels, bool>(fullitem);
        }
    }
}
