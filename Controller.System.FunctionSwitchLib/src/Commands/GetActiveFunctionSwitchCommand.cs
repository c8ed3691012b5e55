/*
 * Fetches the function switch for one device; the generic base command does all the work, and the
 * constructor hands it the logger and device unchanged.
 */
using Common.Configurator;
using Common.Internal;

using Contract.Common;
using Contract.System.FunctionSwitchLib;
using Controller.BaseController;

namespace Controller.System.FunctionSwitchLib.Commands
{
    public class GetActiveFunctionSwitchCommand : BaseAdvancedFeatureGetByDeviceCommand<FunctionSwitch, FunctionSwitch>
    {
        public GetActiveFunctionSwitchCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
