using Common.Internal;
using Contract.Audio.EqualizerLib;
using Controller.BaseController;

namespace Controller.AudioLib.Commands
{
    /// <summary>
    /// Writes the given equalizer, reporting the outcome as bool.
    /// </summary>
    public class PutActiveEqualizerCommand : BaseAdvancedFeaturePutByFeatureCommand<Equalizer, bool>
    {
        #region Constructor

        public PutActiveEqualizerCommand(ITextLogger logger, Equalizer item) : base(logger, item) { }

        #endregion
    }
}
