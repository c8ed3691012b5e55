using Controller.BaseController;
using Common.Internal;
using Contract.UISettingsLib;

namespace Controller.UISettingsLib.Commands
{
    /// <summary>
    /// Delete UISettings command Implementation
    /// This classs is Inherited from baseCommad class
    /// </summary>
    public class DeleteUISettingsCommand : BaseBasicFeatureDeleteByFeatureCommand<Contract.UISettingsLib.UISettings, bool>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="profile"></param>
        public DeleteUISettingsCommand(ITextLogger logger, Contract.UISettingsLib.UISettings profile) : base(logger, profile)
        {
        }
    }
}
