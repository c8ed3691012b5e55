/*
 * Defines the put command for a SpeakerChannels item with a bool result; the constructor only
 * forwards the logger and item to the put-by-feature base class.
 */
using Common.Internal;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.SpeakerChannelsLib.Commands
{
    public class PutActiveSpeakerChannelsCommand :
        BaseAdvancedFeaturePutByFeatureCommand<SpeakerChannels, bool>
    {
        public PutActiveSpeakerChannelsCommand(ITextLogger logger, SpeakerChannels item)
            : base(logger, item)
        {
        }
    }
}
