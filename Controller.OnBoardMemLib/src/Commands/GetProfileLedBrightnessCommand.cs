/*
 * Reads the LED brightness of the profile at a given index on a device. Unlike most sibling
 * commands it needs the resolver to implement IOnBoardMemResolver2. A new LedBrightness is passed
 * by ref and becomes Result only when GetProfileLedBrightness returns true; otherwise Error names
 * the device and index.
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
    public class GetProfileLedBrightnessCommand : IConfiguratorCommand<OnBoardMem, LedBrightness> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;

        public GetProfileLedBrightnessCommand(ITextLogger logger, Device device, int index) {
            _logger = logger;
            _device = device;
            _index = index;
        }

        public string Error { get; set; }
        public LedBrightness Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null configurator and a null device are both refused under the same message.
            if(configurator == null || _device == null) {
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

            // A resolver that lacks IOnBoardMemResolver2 gives null here and ends in Error even
            // when CanExecute passed, because CanExecute checks only the feature and the device.
            var resolver2 = resolver as IOnBoardMemResolver2;
            // Made fresh each run so the ref argument is assigned before the call.
            var ledBrightness = new LedBrightness();

            if(resolver2 != null && resolver2.GetProfileLedBrightness(_device, _index, ref ledBrightness)) {
                Result = ledBrightness;
            } else {
                Error = string.Format("GetProfileLedBrightness failed for {0} - {1}.", _device, _index);
            }
        }
    }
}
