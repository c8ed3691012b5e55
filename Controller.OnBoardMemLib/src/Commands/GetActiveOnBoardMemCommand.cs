/*
 * Reads the OnBoardMem feature for one device; all checking and execution come from
 * BaseAdvancedFeatureGetByDeviceCommand.
 */
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using Controller.BaseController;

namespace Controller.OnBoardMemLib.Commands {
    public class GetActiveOnBoardMemCommand : BaseAdvancedFeatureGetByDeviceCommand<OnBoardMem, OnBoardMem> {
        public GetActiveOnBoardMemCommand(ITextLogger logger, Device device) : base(logger, device) { }
    }
}
