using Common.Internal;
using Contract.Common;
using Contract.DPILimitsLib;
using Controller.BaseController;

namespace Controller.DPILimitsLib.Commands
{
    /// <summary>
    /// Reads the DPI limits of one device, returning DPILimits.
    /// </summary>
    public class GetActiveDPILimitsCommand : BaseAdvancedFeatureGetByDeviceCommand<DPILimits, DPILimits>
    {
        #region Constructor

        public GetActiveDPILimitsCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
