/*
 * Removes a macro from a device's on-board memory through IOnBoardMemResolver. CanExecute checks
 * the OnBoardMem feature and that the configurator lists the device. Execute sets Result to true
 * only when RemoveMacroData returns true. If the resolver lacks the interface or the call returns
 * false, Error names the device and macro.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.MacroLib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class RemoveMacroDataCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly Macro _macro;

        public RemoveMacroDataCommand(ITextLogger logger, Device device, Macro macro) {
            _logger = logger;

            _device = device;
            _macro = macro;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Both a null configurator and a null device are refused with the same message.
            if(configurator == null || _device == null) {
                Error = "Configurator is null";
                return false;
            }
            else {
                // The device is matched with Device.Equals against the configurator's Devices.
                return (configurator.HasFeature(OnBoardMem._id) && configurator.Devices.Any(device => device.Equals(_device)));
            }
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver) {
            if(resolver == null) {
                Error = "Resolver is null";
                return;
            }

            var resolver2 = resolver as IOnBoardMemResolver;
            // The cast to IOnBoardMemResolver gives null for other resolvers; the && then skips
            // RemoveMacroData.
            if(resolver2 != null && resolver2.RemoveMacroData(_device, _macro)) {
                Result = true;
            }
            else {
                Error = string.Format("RemoveMacroData failed for {0} - {1}.", _device, _macro);
            }
        }
    }
}
