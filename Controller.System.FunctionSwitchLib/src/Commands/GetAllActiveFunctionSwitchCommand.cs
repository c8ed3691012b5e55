/*
 * Fetches every active function switch as a list; the constructor only passes the logger to the
 * generic get-all base command, which does the work.
 */
using Common.Configurator;
using Common.Internal;
using System.Collections.Generic;

using Contract.Common;
using Contract.System.FunctionSwitchLib;
using Controller.BaseController;

namespace Controller.System.FunctionSwitchLib.Commands
{
    public class GetAllActiveFunctionSwitchCommand : BaseAdvancedFeatureGetAllCommand<FunctionSwitch, List<FunctionSwitch>>
    {
        public GetAllActiveFunctionSwitchCommand(ITextLogger logger)
            : base(logger)
        {
        }
    }
}
