using Common.Internal;
using Contract.Audio.DolbySpeakerLib;
using Controller.BaseController;

namespace Controller.AudioLib.Commands
{
    /// <summary>
    /// Writes the given Dolby speaker setting, reporting the outcome as bool.
    /// </summary>
    public class PutActiveDolbySpeakerCommand : BaseAdvancedFeaturePutByFeatureCommand<DolbySpeaker, bool>
    {
        #region Constructor

        public PutActiveDolbySpeakerCommand(ITextLogger logger, DolbySpeaker item) : base(logger, item) { }

        #endregion
    }
}
