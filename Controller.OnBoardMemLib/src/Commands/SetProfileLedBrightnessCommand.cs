/*
 * Writes an LED brightness value to the profile at a given index on a device. Unlike most sibling
 * commands it needs the resolver to implement IOnBoardMemResolver2. Result is set to true only
 * when SetProfileLedBrightness returns true; a missing interface or a false return sets Error
 * instead.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.LedBrightnessLib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class SetProfileLedBrightnessCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;
        private readonly LedBrightness _ledBrightness;

        public SetProfileLedBrightnessCommand(ITextLogger logger, Device device, int index, LedBrightness ledBrightness) {
            _logger = logger;
            _device = device;
            _index = index;
            _ledBrightness = ledBrightness;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null configurator and a null device are both refused under the same message.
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

            // A resolver that implements only IOnBoardMemResolver gives null here and ends in
            // Error even after CanExecute passed, because CanExecute checks only the feature and
            // the device.
            var resolver2 = resolver as IOnBoardMemResolver2;
            if(resolver2 != null && resolver2.SetProfileLedBrightness(_device, _index, _ledBrightness)) {
                Result = true;
            } else {
                // The message shows the brightness value, not the device or index it was meant
                // for.
                Error = string.Format("SetProfileLedBrightness failed for {0}.", _ledBrightness);
            }
        }
    }
}
