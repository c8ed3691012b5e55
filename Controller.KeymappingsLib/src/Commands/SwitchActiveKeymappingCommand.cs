/*
 * Wraps one keymapping set as a command run against a configurator. CanExecute checks that the
 * configurator supports the keymappings feature and lists the set's device. Execute then asks the
 * resolver to make that set active, setting Result on success or Error otherwise.
 */
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Common.MappingsLib;
using Contract.Common;
using Contract.KeymappingsLib;

namespace Controller.KeymappingsLib.Commands
{
    public class SwitchActiveKeymappingCommand : IConfiguratorCommand<Keymappings, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Keymappings _keymappings;

        public SwitchActiveKeymappingCommand(ITextLogger logger, Keymappings keymappings)
        {
            _logger = logger;
            _keymappings = keymappings;
        }

        public string Error { get; set; }
        public bool Result { get; private set; }

        public bool CanExecute(BaseConfigurator configurator)
        {
            // Error is written here only when either the keymappings or the configurator is null.
            // A missing feature or device returns false and leaves Error unchanged.
            if (_keymappings != null && configurator != null)
            {
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any(device => device.Equals(_keymappings.Device));
                }
            }
            else Error = "Configurator is null";
            return false;
        }

        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            if (resolver != null)
            {
                // A resolver that doesn't implement IKeymappingsResolver gets the same failure
                // message as a SwitchKeymap call that returns false.
                var keymappingsResolver = resolver as IKeymappingsResolver;
                if (keymappingsResolver != null && keymappingsResolver.SwitchKeymap(_keymappings))
                {
                    Result = true;
                    return;
                }
                Error = string.Format("Switch active keymap failed for {0}.", _keymappings);
            }
            else Error = "Resolver is null";
        }
    }
}
