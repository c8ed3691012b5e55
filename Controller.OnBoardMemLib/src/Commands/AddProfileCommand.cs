/*
 * Asks the on-board memory resolver to add a profile for a device in a given slot, and exposes the
 * integer it returns as Result. CanExecute requires the OnBoardMem feature and a matching device
 * in the configurator. Execute does not repeat those checks.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class AddProfileCommand : IConfiguratorCommand<OnBoardMem, Int32> {
        private readonly ITextLogger _logger;

        private readonly Device _device;

        OnBoardMemSlot _slot;

        public AddProfileCommand(ITextLogger logger, Device device, OnBoardMemSlot slot) {
            _logger = logger;
            _device = device;
            _slot = slot;
        }

        public string Error { get; set; }
        public int Result { get;  private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null device is refused here along with a null configurator, under the same
            // message.
            if (configurator == null || _device == null) {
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
            if(resolver2 != null) {
                // Whatever number AddProfile returns becomes Result and no Error is set, so the
                // caller must judge that value itself.
                Result = resolver2.AddProfile(_device, _slot);
            }
            else {
                // Reached only when the resolver does not implement IOnBoardMemResolver. Result
                // then keeps its previous value, which is 0 on a new command.
                Error = string.Format("AddProfile failed for {0}.", _slot);
            }
        }
    }
}
