using Common.Internal;
using Contract.PollingRateLib;
using Controller.BaseController;

namespace Controller.PollingRateLib.Commands
{
    /// <summary>
    /// Writes the given polling rate setting, reporting the outcome as bool.
    /// </summary>
    public class PutActivePollingRateCommand : BaseAdvancedFeaturePutByFeatureCommand<PollingRate, bool>
    {
        #region Constructor

        public PutActivePollingRateCommand(ITextLogger logger, PollingRate item) : base(logger, item) { }

        #endregion
    }
}
