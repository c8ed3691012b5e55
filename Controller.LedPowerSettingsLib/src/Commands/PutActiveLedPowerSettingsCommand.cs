using Common.Internal;
using Contract.LedPowerSettingsLib;
using Controller.BaseController;

namespace Controller.LedPowerSettingsLib.Commands
{
    /// <summary>
    /// Writes the given LED power settings, reporting the outcome as bool. The item's Profile
    /// selects where they are stored (an empty ProfileId means the device's active profile).
    /// </summary>
    public class PutActiveLedPowerSettingsCommand : BaseAdvancedFeaturePutByFeatureCommand<LedPowerSettings, bool>
    {
        #region Constructor

        public PutActiveLedPowerSettingsCommand(ITextLogger logger, LedPowerSettings item) : base(logger, item) { }

        #endregion
    }
}
