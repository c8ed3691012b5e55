using Controller.BaseController;
using Common.Internal;
using Contract.UISettingsLib;

namespace Controller.UISettingsLib.Commands
{
    /// <summary>
    /// Add new UISettings command Implementation
    /// This classs is Inherited from baseCommad class
    /// </summary>
    public class AddNewUISettingsCommand : BaseBasicFeatureAddByFeatureCommand<Contract.UISettingsLib.UISettings, bool>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="uiSettings"></param>
        public AddNewUISettingsCommand(ITextLogger logger, Contract.UISettingsLib.UISettings uiSettings) : base(logger, uiSettings)
        {
        }
    }
}
