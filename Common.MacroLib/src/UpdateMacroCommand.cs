/*
 * Updates a macro in a device's on-board memory as a configurator command. CanExecute needs a
 * non-null device, the on-board memory feature and a configurator device equal to it. Execute then
 * needs the resolver to be an on-board memory resolver and passes it the stored device and macro.
 * Result becomes true only on a successful update; otherwise Error holds a message.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.OnBoardMemLib;
using System.Linq;

namespace Common.MacroLib
{
    internal class UpdateMacroCommand : IConfiguratorCommand<OnBoardMem, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        private readonly Contract.MacroLib.Macro _macro;

        public UpdateMacroCommand(ITextLogger logger, Device device, Contract.MacroLib.Macro macro)
        {
            _logger = logger;
            _device = device;
            _macro = macro;
        }
        /// <summary>
        /// The constructor does not set Error, so it stays null until a failing check assigns it.
        /// </summary>
        public string Error { get; set; }

        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator)
        {
            // A null device also reaches the else branch and gets the null configurator message; a
            // missing feature returns false with no Error.
            if (configurator != null && _device != null)
            {
                if (configurator.HasFeature(OnBoardMem._id))
                {
                    // check the device
                    return configurator.Devices.Any(device => device.Equals(_device));
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            return false;
        }

        public void Execute(IFeatureResolver<OnBoardMem> resolver)
        {
            if (resolver != null)
            {
                // A resolver of another type and a failed update share the else branch and the
                // same message.
                var onBoardResolver = resolver as OnBoardMemLib.IOnBoardMemResolver;
                if (onBoardResolver != null && onBoardResolver.UpdateMacroData(_device, _macro))
                {
                    Result = true;
                }
                else
                {
                    Error = string.Format("UpdateMacroData failed for {0} - {1}.", _device, _macro);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
