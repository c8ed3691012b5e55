/*
 * Fetches the list of on-board macros stored on a device. The constructor starts the list field
 * empty. Execute passes that field by ref to GetOnBoardMacroProfileList, and Result returns the
 * field directly, so it shows whatever list the resolver leaves there.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class GetMacroProfileListCommand : IConfiguratorCommand<OnBoardMem, List<OnBoardMacro>> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        /// <summary>
        /// This field is not readonly because it is passed by ref, and the resolver may assign a
        /// different list to it.
        /// </summary>
        private List<OnBoardMacro> _macros;

        public GetMacroProfileListCommand(ITextLogger logger, Device device) {
            _logger = logger;
            _device = device;

            _macros = new List<OnBoardMacro>();
        }

        public string Error { get; set; }
        public List<OnBoardMacro> Result {
            get {
                // The getter returns the live field, not a copy. If the resolver is never reached,
                // it is still the empty list from the constructor, not null.
                return _macros;
            }
        }

        public bool CanExecute(BaseConfigurator configurator) {
            // Only a null configurator is refused; a null device is passed on to the Devices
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
            if(resolver2 != null && resolver2.GetOnBoardMacroProfileList(_device, ref _macros)) {
                // The list is already in _macros by this point, so success only needs logging.
                _logger.Info("Successfully executed GetOnBoardMacroProfileList command.");
            }
            else {
                Error = string.Format("GetOnBoardMacroProfileList failed for {0}.", _device);
            }
        }
    }
}
