using Contract.Common;
using Controller.BaseController;
using Common.Internal;
using Contract.UISettingsLib;

namespace Controller.UISettingsLib.Commands
{
    /// <summary>
    /// Get UISettings Implementation
    /// This classs is Inherited from baseCommad class
    /// </summary> 
    public class GetUISettingsCommand : BaseBasicFeatureGetByDeviceCommand<Contract.UISettingsLib.UISettings, Contract.UISettingsLib.UISettings>
    {
        /// <summary>
        /// The device is null when the factory's cast fails, and it is passed to the base command
        /// as is.
        /// </summary>
        public GetUISettingsCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
