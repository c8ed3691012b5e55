/*
 * Binds the put-by-feature base command to PowerManagement with a bool result, handing the logger
 * and the submitted item straight to the base.
 */
using Common.Internal;
using Common.PowerManagementLib;
using Contract.Common;
using Contract.PowerManagementLib;
using Controller.BaseController;

namespace Controller.PowerManagementLib.Commands
{
    public class PutActivePowerManagementCommand : BaseAdvancedFeaturePutByFeatureCommand<PowerManagement, bool>
    {
        public PutActivePowerManagementCommand(ITextLogger logger, PowerManagement item) :
            base(logger, item)
        {
        }
    }
}
