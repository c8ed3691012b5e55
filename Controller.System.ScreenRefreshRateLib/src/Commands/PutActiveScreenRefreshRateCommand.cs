using Common.Internal;
using Contract.System.ScreenRefreshRateLib;
using Controller.BaseController;

namespace Controller.System.ScreenRefreshRateLib.Commands
{
    /// <summary>
    /// Command to set screen refresh rate
    /// </summary>
    public class PutActiveScreenRefreshRateCommand : 
        BaseAdvancedFeaturePutByFeatureCommand<ScreenRefreshRate, bool>
    {
        #region Constructor
        /// <summary>
        /// PutActiveScreenRefreshRateCommand constructor.
        /// </summary>
        public PutActiveScreenRefreshRateCommand(ITextLogger logger, ScreenRefreshRate item) :
            base(logger, item)
        {
        }
        #endregion
    }
}
