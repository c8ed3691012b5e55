/*
 * Applies a given OnBoardMem value, with checking and execution inherited from
 * BaseAdvancedFeaturePutByFeatureCommand and a bool result.
 */
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.OnBoardMemLib;
using Controller.BaseController;

namespace Controller.OnBoardMemLib.Commands {
    public class PutActiveOnBoardMemCommand : BaseAdvancedFeaturePutByFeatureCommand<OnBoardMem, bool> {
        public PutActiveOnBoardMemCommand(ITextLogger logger, OnBoardMem item) : base(logger, item) { }
    }
}
