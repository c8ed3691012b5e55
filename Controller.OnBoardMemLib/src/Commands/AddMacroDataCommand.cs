/*
 * Adds a macro to a device's on-board memory as a configurator command. CanExecute checks that the
 * configurator offers the OnBoardMem feature and lists the device. Execute casts the feature
 * resolver to IOnBoardMemResolver and passes it the device and macro. A true return sets Result;
 * any other outcome leaves Result false and writes Error.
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
    public class AddMacroDataCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly Macro _macro;

        public AddMacroDataCommand(ITextLogger logger, Device device, Macro macro) {
            _logger = logger;

            _device = device;
            _macro = macro;
        }

        /// <summary>
        /// Nothing here ever clears Error, so a message set by CanExecute is still present after a
        /// later successful Execute.
        /// </summary>
        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            if(configurator == null || _device == null) {
                Error = "Configurator is null";
                return false;
            }
            else {
                // Both conditions must hold. The device match uses Device.Equals, so whatever
                // equality Device defines decides whether it counts as present.
                return (configurator.HasFeature(OnBoardMem._id) && configurator.Devices.Any(device => device.Equals(_device)));
            }
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver) {
            if(resolver == null) {
                Error = "Resolver is null";
                return;
            }

            // The as cast gives null when the resolver does not implement IOnBoardMemResolver; the
            // && then skips AddMacroData, and that case shares the failure message below.
            var resolver2 = resolver as IOnBoardMemResolver;
            if(resolver2 != null && resolver2.AddMacroData(_device, _macro)) {
                Result = true;
            }
            else {
                Error = string.Format("AddMacroData failed for {0} - {1}.", _device, _macro);
            }
        }
    }
}
