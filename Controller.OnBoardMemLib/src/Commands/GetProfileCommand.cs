/*
 * Reads one profile slot from a device's on-board memory through a feature resolver. CanExecute
 * first requires a configurator with the on-board memory feature that lists this device. Execute
 * then asks the resolver to fill a slot keyed by the stored index. Failures are reported through
 * Error instead of exceptions.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    /// <summary>
    /// Reads one profile slot from the device's on-board memory.
    /// </summary>
    public class GetProfileCommand : IConfiguratorCommand<OnBoardMem, OnBoardMemSlot> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        /// <summary>
        /// Any int is accepted and passed through to the resolver unchecked.
        /// </summary>
        private readonly int _index;

        public GetProfileCommand(ITextLogger logger, Device device, int index) {
            _logger = logger;
            _device = device;
            _index = index;
        }

        public string Error { get; set; }
        /// <summary>
        /// Assigned only on success, so a failed run leaves it unchanged.
        /// </summary>
        public OnBoardMemSlot Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null _device is not checked here.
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

            // The cast yields null for resolvers without IOnBoardMemResolver, and that case takes
            // the failure branch.
            var resolver2 = resolver as IOnBoardMemResolver;
            // The slot built here carries _index to the resolver, which fills in that slot.
            var slot = new OnBoardMemSlot() { Index = _index };

            // The resolver may replace slot through the ref argument.
            if(resolver2 != null && resolver2.GetProfile(_device, ref slot)) {
                Result = slot;
            } else {
                Error = string.Format("GetProfile failed for {0}.", _device);
            }
        }
    }
}
