/*
 * Reads the mappings of the profile at a given index on a device. The caller supplies a Mappings
 * value that seeds the field. Execute passes that field by ref to GetProfileMappings. On a true
 * return the field, possibly replaced by the resolver, becomes Result; otherwise Error names the
 * device and index.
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
    public class GetProfileMappingsCommand : IConfiguratorCommand<OnBoardMem, Mappings> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        private readonly int _index;
        /// <summary>
        /// This field is not readonly because it is passed by ref. A failed call may still have
        /// changed it, even though Result is then left unset.
        /// </summary>
        private Mappings _mappings;

        /// <summary>
        /// The mappings argument is the starting value of the ref argument given to the resolver,
        /// not the result.
        /// </summary>
        public GetProfileMappingsCommand(ITextLogger logger, Device device, int index, Mappings mappings) {
            _logger = logger;
            _device = device;
            _index = index;
            _mappings = mappings;
        }

        public string Error { get; set; }
        public Mappings Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null configurator or a null device gives false here.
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
            // The && skips the call when the cast gives null, so a resolver without
            // IOnBoardMemResolver ends in Error and the field is untouched.
            if(resolver2 != null && resolver2.GetProfileMappings(_device, _index, ref _mappings)) {
                Result = _mappings;
            } else {
                Error = string.Format("GetProfileMappings failed for {0} - {1}.", _device, _index);
            }
        }
    }
}
