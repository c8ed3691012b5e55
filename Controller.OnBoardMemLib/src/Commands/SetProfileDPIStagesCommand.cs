/*
 * Writes a DPIStages value to the profile at a given index on a device through
 * IOnBoardMemResolver. CanExecute needs the OnBoardMem feature and a matching device. Execute sets
 * Result to true only when SetProfileDPIStages returns true. A missing interface or a false return
 * sets Error instead.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.DPIStagesLib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class SetProfileDPIStagesCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;
        private readonly DPIStages _dpiStages;

        public SetProfileDPIStagesCommand(ITextLogger logger, Device device, int index, DPIStages dpiStages) {
            _logger = logger;
            _device = device;
            _index = index;
            _dpiStages = dpiStages;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Either a null configurator or a null device makes the command unrunnable, and both
            // get the same message.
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
            // The && skips the call when the cast gives null, so the value is never sent to a
            // resolver without IOnBoardMemResolver.
            if(resolver2 != null && resolver2.SetProfileDPIStages(_device, _index, _dpiStages)) {
                Result = true;
            } else {
                // The message shows the stages value, not the device or index it was meant for.
                Error = string.Format("SetProfileDPIStages failed for {0}.", _dpiStages);
            }
        }
    }
}
