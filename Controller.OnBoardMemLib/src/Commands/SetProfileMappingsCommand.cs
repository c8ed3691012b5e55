/*
 * Writes a Mappings value to the profile at a given index on a device through IOnBoardMemResolver.
 * CanExecute needs the OnBoardMem feature and a matching device. Execute sets Result to true only
 * when SetProfileMappings returns true. A missing interface or a false return puts the device,
 * index and mappings into Error.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.MappingsLib;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class SetProfileMappingsCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;
        private readonly Mappings _mappings;

        public SetProfileMappingsCommand(ITextLogger logger, Device device, int index, Mappings mappings) {
            _logger = logger;
            _device = device;
            _index = index;
            _mappings = mappings;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // Either a null configurator or a null device makes CanExecute false, under the same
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
            // The && skips SetProfileMappings when the cast gives null, so both failure kinds
            // reach the same branch.
            if(resolver2 != null && resolver2.SetProfileMappings(_device, _index, _mappings)) {
                Result = true;
            } else {
                // The message carries all three inputs, so a failure can be traced to its exact
                // profile and value.
                Error = string.Format("SetProfileMappings failed for {0} - {1} - {2}.", _device, _index, _mappings);
            }
        }
    }
}
