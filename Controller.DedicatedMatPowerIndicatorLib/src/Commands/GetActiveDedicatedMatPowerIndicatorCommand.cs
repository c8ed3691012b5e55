using Common.Internal;
using Contract.Common;
using Contract.DedicatedMatPowerIndicatorLib;
using Controller.BaseController;

namespace Controller.DedicatedMatPowerIndicatorLib.Commands
{
    /// <summary>
    /// Reads the mat power indicator of one device, returning DedicatedMatPowerIndicator.
    /// </summary>
    public class GetActiveDedicatedMatPowerIndicatorCommand : BaseAdvancedFeatureGetByDeviceCommand<DedicatedMatPowerIndicator, DedicatedMatPowerIndicator>
    {
        #region Constructor

        public GetActiveDedicatedMatPowerIndicatorCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
