/*
 * Defines the command that reads the power switch feature for one device, reusing the base
 * by-device get with PowerSwitch as both feature and result.
 */
using Common.Internal;
using Contract.Common;
using Contract.PowerSwitchLib;
using Controller.BaseController;

namespace Controller.PowerSwitchLib.Commands
{
    public class GetActivePowerSwitchCommand : BaseAdvancedFeatureGetByDeviceCommand<PowerSwitch, PowerSwitch>
    {
        public GetActivePowerSwitchCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
