using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Common.MappingsLib;
using Contract.Common;
using Contract.KeymappingsLib;

namespace Controller.KeymappingsLib.Commands
{
    /// <summary>
    /// Duplicate a Keymap Command.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class DuplicateKeymapCommand : IConfiguratorCommand<Keymappings, Keymapping>
    {
        /// <summary>
        /// TextLogger instance.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Device instance.
        /// </summary>
        private readonly Device _device;

        /// <summary>
        /// Keymapping instance.
        /// </summary>
        private Keymapping _keymap;

        /// <summary>
        /// Initializes a new instance of the DuplicateKeymapCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="device">A device instance.</param>
        /// <param name="keymap">The keymap to be duplicated.</param>
        public DuplicateKeymapCommand(ITextLogger logger, Device device, Keymapping keymap)
        {
            _logger = logger;
            _device = device;
            // The keymap is stored as given and may be null, since the controller only checks the
            // request body.
            _keymap = keymap;
        }

        /// <summary>
        /// Gets or sets command errors.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets command result.
        /// </summary>
        public Keymapping Result { get; private set; }

        /// <summary>
        /// Test if the DuplicateCommand can execute with this configurator.
        /// Returns true, if the device is found.
        /// </summary>
        /// <param name="configurator">Configurator instance.</param>
        /// <returns>True if the configurator interacts with a standard Keymapping device.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null && _device != null)
            {
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any((device) =>
                    {
                        // Only Equals decides whether this configurator owns the device; other
                        // configurators are passed over.
                        return device.Equals(_device);
                    });
                }
            }
            else
            {
                // This message also covers a null device, not only a null configurator.
                Error = "Configurator is null";
            }

            return false;
        }

        /// <summary>
        /// Execute the Keymapping DuplicateKeymaps Command.
        /// </summary>
        /// <param name="resolver">A Feature type resolver.</param>
        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            if (resolver != null)
            {
                IKeymappingsResolver keymappingsResolver = resolver as IKeymappingsResolver;
                // Through the ref, the resolver can replace _keymap with the new copy, which
                // becomes Result.
                if (keymappingsResolver != null && keymappingsResolver.DuplicateKeymap(_device, ref _keymap))
                {
                    Result = _keymap;
                }
                else
                {
                    // This branch covers both a resolver lacking keymap support and a resolver
                    // that reported failure.
                    Error = string.Format("Duplicate keymap failed for {0}.", _keymap);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
