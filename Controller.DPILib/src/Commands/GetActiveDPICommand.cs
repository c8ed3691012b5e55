/*
 * Specializes the by-device get base command with DPI as both feature and result, forwarding the
 * logger and device unchanged.
 */
using Common.Internal;
using Contract.Common;
using Contract.DPILib;
using Controller.BaseController;

namespace Controller.DPILib.Commands
{
    public class GetActiveDPICommand : BaseAdvancedFeatureGetByDeviceCommand<DPI, DPI>
    {
        public GetActiveDPICommand(ITextLogger logger, Device device) : base(logger, device) { }
    }
}
