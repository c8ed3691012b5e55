/*
 * Defines the get-all command for SpeakerChannels with a List of them as its result type; the
 * constructor only forwards the logger to the get-all base class.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.Audio.SpeakerChannelsLib;
using Controller.BaseController;

namespace Controller.SpeakerChannelsLib.Commands
{
    public class GetAllActiveSpeakerChannelsCommand :
        BaseAdvancedFeatureGetAllCommand<SpeakerChannels, List<SpeakerChannels>>
    {
        public GetAllActiveSpeakerChannelsCommand(ITextLogger logger)
            : base(logger)
        {
        }
    }
}
