/*
 * Writes one LedBrightnessRegion through the shared put-by-feature base command with a bool
 * result, adding no logic of its own.
 */
using Common.Internal;
using Contract.LedBrightnessRegionLib;
using Controller.BaseController;

namespace Controller.LedBrightnessRegionLib.Commands
{
    public class PutActiveLedBrightnessRegionCommand : BaseAdvancedFeaturePutByFeatureCommand<LedBrightnessRegion, bool>
    {
        public PutActiveLedBrightnessRegionCommand(ITextLogger logger, LedBrightnessRegion item) 
            : base(logger, item)
        {
        }
    }
}
