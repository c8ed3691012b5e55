/*
 * Reads the DPI setting of the profile at a given index on a device. Execute gives the resolver a
 * new DPI by ref and publishes it as Result only when GetProfileDPI returns true. Otherwise Error
 * names the device and index.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.DPILib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class GetProfileDPICommand : IConfiguratorCommand<OnBoardMem, DPI> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;

        public GetProfileDPICommand(ITextLogger logger, Device device, int index) {
            _logger = logger;
            _device = device;
            _index = index;
        }

        public string Error { get; set; }
        public DPI Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Either a null configurator or a null device makes the command unrunnable, and both
            // cases get the same message.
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

            var resolver2 = resolver as IOnBoardMemResolver;
            // The local shares its type's name. A new instance each run means the ref argument is
            // assigned and no earlier result is reused.
            var DPI = new DPI();

            // On a false return the local is discarded, so Result stays null or default, or holds
            // an earlier run's value.
            if(resolver2 != null && resolver2.GetProfileDPI(_device, _index, ref DPI)) {
                Result = DPI;
            } else {
                Error = string.Format("GetProfileDPI failed for {0} - {1}.", _device, _index);
            }
        }
    }
}
