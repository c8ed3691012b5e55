/*
 * Defines the get command for the SpeakerChannels feature of one device; the constructor only
 * forwards the logger and device to the get-by-device base class.
 */
using Common.Internal;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.SpeakerChannelsLib.Commands
{
    public class GetActiveSpeakerChannelsCommand :
        BaseAdvancedFeatureGetByDeviceCommand<SpeakerChannels, SpeakerChannels>
    {
        public GetActiveSpeakerChannelsCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
