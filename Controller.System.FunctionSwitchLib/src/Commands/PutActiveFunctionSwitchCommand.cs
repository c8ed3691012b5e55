/*
 * Writes one function switch and yields a bool result; the logger and item go unchanged to the
 * generic put-by-feature base command.
 */
using Common.Configurator;
using Common.Internal;

using Contract.Common;
using Contract.System.FunctionSwitchLib;
using Controller.BaseController;

namespace Controller.System.FunctionSwitchLib.Commands
{
    public class PutActiveFunctionSwitchCommand : BaseAdvancedFeaturePutByFeatureCommand<FunctionSwitch, bool>
    {
        public PutActiveFunctionSwitchCommand(ITextLogger logger, FunctionSwitch item)
            : base(logger, item)
        {
        }
    }
}
