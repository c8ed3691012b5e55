/*
 * Defines the command that fetches the PerformanceMode of one Device, handing the logger and
 * device unchanged to its generic get-by-device base.
 */
using Common.Internal;
using Contract.Common;
using Contract.System.PerformanceModeLib;
using Controller.BaseController;

namespace Controller.System.PerformanceModeLib.Commands
{

    public class GetActivePerformanceModeCommand : BaseAdvancedFeatureGetByDeviceCommand<PerformanceMode, PerformanceMode>
    {
        public GetActivePerformanceModeCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }

}
