/*
 * Writes a DPI value to the profile at a given index on a device. The value is passed as a plain
 * argument, not by ref, so the only thing that comes back is SetProfileDPI's boolean, which
 * becomes Result on success. A missing interface or a false return sets Error instead.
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
    public class SetProfileDPICommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;
        private readonly DPI _dpi;

        public SetProfileDPICommand(ITextLogger logger, Device device, int index, DPI dpi) {
            _logger = logger;
            _device = device;
            _index = index;
            _dpi = dpi;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Either a null configurator or a null device makes CanExecute false under the same
            // message.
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
            // The && skips SetProfileDPI when the resolver does not implement IOnBoardMemResolver.
            if(resolver2 != null && resolver2.SetProfileDPI(_device, _index, _dpi)) {
                Result = true;
            } else {
                // The message shows the DPI value, not the device or index it was meant for.
                Error = string.Format("SetProfileDPI failed for {0}.", _dpi);
            }
        }
    }
}
