/*
 * Asks the on-board memory resolver for the size of a macro on a device, as a double. GetMacroSize
 * reports success through its return value and the size through a ref argument. Execute copies the
 * size to Result only on success; otherwise it sets Error.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.MacroLib;
using Contract.OnBoardMemLib;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class GetMacroSizeCommand : IConfiguratorCommand<OnBoardMem, double> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly Macro _macro;

        public GetMacroSizeCommand(ITextLogger logger, Device device, Macro macro) {
            _logger = logger;
            _device = device;
            _macro = macro;
        }
        public string Error { get; set; }
        public double Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Only a null configurator is refused here. A null device goes on to the Devices
            // search.
            if(configurator == null) {
                Error = "Configurator is null";
                return false;
            }
            else {
                return (configurator.HasFeature(OnBoardMem._id) && configurator.Devices.Any(device => device.Equals(_device)));
            }
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver) {
            if(resolver == null) {
                Error = "Resolver is null";
                return;
            }

            var resolver2 = resolver as IOnBoardMemResolver;
            // Starts at 0.0 so the ref argument is assigned before the call. If GetMacroSize
            // returns false, anything it wrote here is dropped and Result keeps its previous
            // value.
            var macroSize = 0.0;
            if(resolver2 != null && resolver2.GetMacroSize(_device, _macro, ref macroSize)) {
                Result = macroSize;
            }
            else {
                Error = string.Format("GetMacroSize failed for {0}.", _device);
            }
        }
    }
}
