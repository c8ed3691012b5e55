using Contract.HardwareModuleLib;
using Common.Internal;
using Controller.BaseController;
using Contract.Common;

namespace Controller.HardwareModuleLib.Commands
{
    /// <summary>
    /// Fixes the feature and result types to HardwareModule, which the factory's GetCommand cast
    /// and the controller's DoGetByDevice call both rely on.
    /// </summary>
    public class GetHardwareModuleCommand : BaseAdvancedFeatureGetByDeviceCommand<HardwareModule, HardwareModule>
    {
        /// <summary>
        /// Get the HardwareModule for a particular device -- this class extends the Base&lt;Feature&gt;GetByDevice such that
        /// any device specific implementation is already executed; we can customize more if needed
        /// </summary>
        /// <param name="device">the device to query</param>
        public GetHardwareModuleCommand(ITextLogger logger, Device device) : base(logger, device) { }
    }
}
