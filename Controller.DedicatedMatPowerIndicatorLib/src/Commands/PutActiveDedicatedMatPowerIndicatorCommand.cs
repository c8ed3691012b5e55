using Common.Internal;
using Contract.DedicatedMatPowerIndicatorLib;
using Controller.BaseController;

namespace Controller.DedicatedMatPowerIndicatorLib.Commands
{
    /// <summary>
    /// Writes the given mat power indicator setting, reporting the outcome as bool.
    /// </summary>
    public class PutActiveDedicatedMatPowerIndicatorCommand : BaseAdvancedFeaturePutByFeatureCommand<DedicatedMatPowerIndicator, bool>
    {
        #region Constructor

        public PutActiveDedicatedMatPowerIndicatorCommand(ITextLogger logger, DedicatedMatPowerIndicator item) : base(logger, item) { }

        #endregion
    }
}
