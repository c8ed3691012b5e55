using Common.Internal;
using Contract.GamingModeLib;
using Controller.BaseController;

namespace Controller.GamingModeLib.Commands
{
    /// <summary>
    /// Writes the given gaming mode setting, reporting the outcome as bool.
    /// </summary>
    public class PutActiveGamingModeCommand : BaseAdvancedFeaturePutByFeatureCommand<GamingMode, bool>
    {
        #region Constructor

        public PutActiveGamingModeCommand(ITextLogger logger, GamingMode item) : base(logger, item) { }

        #endregion
    }
}
