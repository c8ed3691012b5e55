using Controller.BaseController;
using Common.Internal;
using Contract.UISettingsLib;
using Contract.Common;

namespace Controller.UISettingsLib.Commands
{
    /// <summary>
    /// Update UISettings command Implementation.
    /// This classs is Inherited from baseCommad class.
    /// </summary>
    public class PutUISettingsCommand : BaseBasicFeaturePutByFeatureCommand<Contract.UISettingsLib.UISettings, bool>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="setting"></param>
        public PutUISettingsCommand(ITextLogger logger, Contract.UISettingsLib.UISettings setting) : base(logger, setting)
        {
        }
    }
}
