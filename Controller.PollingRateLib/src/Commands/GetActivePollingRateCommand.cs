using Common.Internal;
using Contract.Common;
using Contract.PollingRateLib;
using Controller.BaseController;

namespace Controller.PollingRateLib.Commands
{
    /// <summary>
    /// Reads the polling rate of one device, returning PollingRate.
    /// </summary>
    public class GetActivePollingRateCommand : BaseAdvancedFeatureGetByDeviceCommand<PollingRate, PollingRate>
    {
        #region Constructor

        public GetActivePollingRateCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
