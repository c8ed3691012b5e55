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
    /// Rename a Keymap Command.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class RenameKeymapCommand : IConfiguratorCommand<Keymappings, bool>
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
        /// The keymap.
        /// </summary>
        private readonly Keymapping _keymap;

        /// <summary>
        /// Initializes a new instance of the RenameKeymapCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="device">A device instance.</param>
        /// <param name="keymap">The keymap to be renamed.</param>
        public RenameKeymapCommand(ITextLogger logger, Device device, Keymapping keymap)
        {
            _logger = logger;
            _device = device;
            // The keymap is stored as given and may be null; only the resolver sees its contents.
            _keymap = keymap;
        }

        /// <summary>
        /// Gets or sets command errors.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Gets command result.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Test if the RenameCommand can execute with this configurator.
        /// Returns true, if the device is found.
        /// </summary>
        /// <param name="configurator">Configurator instance.</param>
        /// <returns>True if the configurator interacts with a standard Keymapping device.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null && _device != null)
            {
                // A configurator without the Keymappings feature is skipped silently, and Error
                // stays empty.
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any((device) =>
                    {
                        // Device matching relies on Device.Equals.
                        return device.Equals(_device);
                    });
                }
            }
            else
            {
                // A null device also produces this message, although the configurator itself may
                // be present.
                Error = "Configurator is null";
            }

            return false;
        }

        /// <summary>
        /// Execute the Keymapping RenameKeymap Command.
        /// </summary>
        /// <param name="resolver">A Feature type resolver.</param>
        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            if (resolver != null)
            {
                IKeymappingsResolver keymappingsResolver = resolver as IKeymappingsResolver;
                // The rename succeeds only if the resolver supports keymaps and reports success;
                // Result stays false otherwise.
                if (keymappingsResolver != null && keymappingsResolver.RenameKeymap(_device, _keymap))
                {
                    Result = true;
                }
                else
                {
                    // This message covers both a resolver without keymap support and a rename the
                    // resolver refused.
                    Error = string.Format("Rename keymap failed for {0}.", _keymap);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
