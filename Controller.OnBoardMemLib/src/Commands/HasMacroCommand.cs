/*
 * Asks whether a device's on-board memory holds the macro with a given Guid. HasMacro's return
 * value says whether the query worked, and the ref flag carries the answer. So Result false alone
 * can mean either that the macro is absent or that the query failed; Error is set only in the
 * second case.
 */
using Common.Configurator;
using Common.Internal;
using Common.OnBoardMemLib;
using Contract.Common;
using Contract.OnBoardMemLib;
using System;
using System.Linq;

namespace Controller.OnBoardMemLib.Commands {
    public class HasMacroCommand : IConfiguratorCommand<OnBoardMem, bool> {
        private readonly ITextLogger _logger;

        private readonly Device _device;
        /// <summary>
        /// The constructor always overwrites this field, so the macro looked up is the one the
        /// caller passes in.
        /// </summary>
        private Guid _guid = Guid.Empty;

        public HasMacroCommand(ITextLogger logger, Device device, Guid guid) {
            _logger = logger;
            _device = device;
            _guid = guid;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator) {
            // A null configurator and a null device are both refused under the same message.
            if(configurator == null || _device == null) {
                Error = "Configurator is null";
                return false;
            } else {
                return (configurator.HasFeature(OnBoardMem._id) && configurator.Devices.Any(device => device.Equals(_device)));
            }
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver) {
            if(resolver == null) {
                Error = "Resolver is null";
                return;
            }

            var resolver2 = resolver as IOnBoardMemResolver;
            // Starts false and is copied to Result only when HasMacro itself returns true.
            var boolResult = false;

            if(resolver2 != null && resolver2.HasMacro(_device, _guid, ref boolResult)) {
                Result = boolResult;
            } else {
                // The message does not include the device or the Guid, so logs cannot tell which
                // query failed.
                Error = string.Format("HasMacro failed.");
            }
        }
    }
}
