/*
 * Defines the command that fetches every active PerformanceMode as a list, adding nothing beyond
 * passing the logger to its generic get-all base.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.System.PerformanceModeLib;
using Controller.BaseController;

namespace Controller.System.PerformanceModeLib.Commands
{

    public class GetAllActivePerformanceModeCommand : BaseAdvancedFeatureGetAllCommand<PerformanceMode, List<PerformanceMode>>
    {
        public GetAllActivePerformanceModeCommand(ITextLogger logger)
            : base(logger)
        {
        }
    }

   
}
