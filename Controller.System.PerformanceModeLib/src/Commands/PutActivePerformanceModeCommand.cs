/*
 * Defines the command that writes a given PerformanceMode and yields a bool result, passing the
 * logger and item straight to its base.
 */
using Common.Internal;
using Contract.Common;
using Contract.System.PerformanceModeLib;
using Controller.BaseController;

namespace Controller.System.PerformanceModeLib.Commands
{

    public class PutActivePerformanceModeCommand : BaseAdvancedFeaturePutByFeatureCommand<PerformanceMode, bool>
    {
        public PutActivePerformanceModeCommand(ITextLogger logger, PerformanceMode item)
            : base(logger, item)
        {
        }
    }

}
