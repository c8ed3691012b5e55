/*
 * Deletes the profile at a given index from a device's on-board memory through
 * IOnBoardMemResolver. Success sets Result to true; a missing interface or a false return from
 * DeleteProfile leaves Result false and sets Error.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using System;
using System.Linq;


namespace Controller.OnBoardMemLib.Commands {
    public class DeleteProfileCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        /// <summary>
        /// The constructor always assigns index, so callers choose the profile.
        /// </summary>
        private readonly Int32 _index = 1;

        public DeleteProfileCommand(ITextLogger logger, Device device, Int32 index) {
            _logger = logger;
            _device = device;
            _index = index;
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
            // The && stops before DeleteProfile when the cast gives null, so both failure kinds
            // end in the same branch.
            if(resolver2 != null && resolver2.DeleteProfile(_device, _index)) {
                Result = true;
            }
            else {
                // The message names only the device, not the index that was asked for.
                Error = string.Format("DeleteProfile failed for {0}.", _device);
            }
        }
    }
}
