using Controller.BaseController;
using Common.Internal;
using Contract.UISettingsLib;
using System.Collections.Generic;

namespace Controller.UISettingsLib.Commands
{
    /// <summary>
    /// Get all uisettings command Implementation
    /// This classs is Inherited from baseCommad class
    /// </summary>
    public class GetAllUISettingsCommand : BaseBasicFeatureGetAllCommand<Contract.UISettingsLib.UISettings, List<Contract.UISettingsLib.UISettings>>
    {
        /// <summary>
        /// constructior for GetAllUISettingsCommand class
        /// </summary>
        /// <param name="logger"></param>

        public GetAllUISettingsCommand(ITextLogger logger) : base(logger)
        {
        }
    }
}
