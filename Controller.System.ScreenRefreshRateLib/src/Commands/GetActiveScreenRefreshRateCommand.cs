using Common.Internal;
using Contract.Common;
using Contract.System.ScreenRefreshRateLib;
using Controller.BaseController;

namespace Controller.System.ScreenRefreshRateLib.Commands
{
    /// <summary>
    /// Command Implementation for getting active screen refresh rate.
    /// This implementation uses default implementation of Execute and CanExecute
    /// methods of BaseAdvancedFeatureGetByDeviceCommand.
    /// </summary>
    public class GetActiveScreenRefreshRateCommand : BaseAdvancedFeatureGetByDeviceCommand<ScreenRefreshRate, ScreenRefreshRate>
    {
        #region Constructor

        /// <summary>
        /// GetActiveScreenRefreshRateCommand constructor.
        /// </summary>
        /// <param name="logger">Text logger implementation.</param>
        /// <param name="device">Device object from which to get the screen refresh rate.</param>
        public GetActiveScreenRefreshRateCommand(ITextLogger logger, Device device) :
            base(logger, device)
        {
        }
        #endregion
    }
}
