/*
 * Binds the get-by-device base command to PowerManagement as both feature and result type, passing
 * the logger and target device straight to the base.
 */
using Common.Internal;
using Common.PowerManagementLib;
using Contract.Common;
using Contract.PowerManagementLib;
using Controller.BaseController;

namespace Controller.PowerManagementLib.Commands
{
    public class GetActivePowerManagementCommand : BaseAdvancedFeatureGetByDeviceCommand<PowerManagement, PowerManagement>
    {
        public GetActivePowerManagementCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
