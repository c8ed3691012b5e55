using Common.Internal;
using Contract.Common;
using Contract.GamingModeLib;
using Controller.BaseController;

namespace Controller.GamingModeLib.Commands
{
    /// <summary>
    /// Reads the gaming mode of one device, returning GamingMode.
    /// </summary>
    public class GetActiveGamingModeCommand : BaseAdvancedFeatureGetByDeviceCommand<GamingMode, GamingMode>
    {
        #region Constructor

        public GetActiveGamingModeCommand(ITextLogger logger, Device device) : base(logger, device) { }

        #endregion
    }
}
