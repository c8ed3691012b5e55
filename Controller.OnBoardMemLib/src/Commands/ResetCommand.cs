/*
 * Resets one device's on-board memory through IOnBoardMemResolver.Reset. A true return sets
 * Result; otherwise Error names the device. The class has no access modifier, so it is internal
 * and only this assembly can create it.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    class ResetCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;

        public ResetCommand(ITextLogger logger, Device device) {
            _logger = logger;
            _device = device;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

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
            // The && skips Reset when the cast gives null, so a missing interface and a failed
            // reset share one message.
            if(resolver2 != null && resolver2.Reset(_device)) {
                Result = true;
            }
            else {
                Error = string.Format("Reset failed for {0}.", _device);
            }
        }
    }
}
