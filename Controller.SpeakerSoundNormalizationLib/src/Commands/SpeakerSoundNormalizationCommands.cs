/*
 * Declares the three speaker sound normalization commands that the factory hands out. One reads
 * the setting for a single device, one reads it for all devices, and one writes a changed setting
 * back. Each passes only its logger and argument to a shared base command, which holds the
 * behaviour.
 */
using System.Collections.Generic;

using Common.Internal;

using Contract.Audio.SpeakerSoundNormalizationLib;
using Contract.Common;

using Controller.BaseController;

namespace Controller.SpeakerSoundNormalizationLib.Commands
{
    public class GetActiveSpeakerSoundNormalizationCommand : BaseAdvancedFeatureGetByDeviceCommand<SpeakerSoundNormalization, SpeakerSoundNormalization>
    {
        public GetActiveSpeakerSoundNormalizationCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }

    public class GetAllActiveSpeakerSoundNormalizationCommand : BaseAdvancedFeatureGetAllCommand<SpeakerSoundNormalization, List<SpeakerSoundNormalization>>
    {
        public GetAllActiveSpeakerSoundNormalizationCommand(ITextLogger logger)
            : base(logger)
        {
        }
    }

    /// <summary>
    /// The bool result type matches what the controller's putbyfeature action asks for.
    /// </summary>
    public class PutActiveSpeakerSoundNormalizationCommand : BaseAdvancedFeaturePutByFeatureCommand<SpeakerSoundNormalization, bool>
    {
        public PutActiveSpeakerSoundNormalizationCommand(ITextLogger logger, SpeakerSoundNormalization item)
            : base(logger, item)
        {
        }
    }
}
