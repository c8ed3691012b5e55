using Common.Internal;
using Contract.Common;
using Contract.LedPowerSettingsLib;
using Controller.BaseController;

namespace Controller.LedPowerSettingsLib.Commands
{
    /// <summary>
    /// Reads the LED power settings of one device, returning LedPowerSettings. The new item
    /// carries an empty Profile, so the resolver reads the settings of the device's active profile.
    /// </summary>
    public class GetActiveLedPowerSettingsCommand : BaseAdvancedFeatureGetByDeviceCommand<LedPowerSettings, LedPowerSettings>
    {
        #region Constructor

        public GetActiveLedPowerSettingsCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
