/*
 * Specializes the by-feature put base command for a DPI item with a bool result, forwarding the
 * logger and item unchanged.
 */
using Common.Internal;
using Contract.DPILib;
using Controller.BaseController;

namespace Controller.DPILib.Commands
{
    public class PutActiveDPICommand : BaseAdvancedFeaturePutByFeatureCommand<DPI, bool>
    {
        public PutActiveDPICommand(ITextLogger logger, DPI item) : base(logger, item) { }
    }
}
