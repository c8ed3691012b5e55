using Contract.LedPowerStateLib;
using Controller.BaseController;
using Common.Internal;

namespace Controller.LedPowerStateLib.Commands
{
    /// <summary>
    /// Command for putting LedPowerState feature
    /// </summary>
    public class PutLedPowerStateCommand : BaseBasicFeaturePutByFeatureCommand<LedPowerState, bool>
    {
        /// <summary>
        /// Initializes a new <see cref="PutLedPowerStateCommand"/> instance.
        /// </summary>
        public PutLedPowerStateCommand(ITextLogger logger, LedPowerState setting) :
            base(logger, setting)
        {  
        }
    }
}
