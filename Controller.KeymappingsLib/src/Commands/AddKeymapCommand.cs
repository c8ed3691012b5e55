using System;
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
    /// Add Keymap Command.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class AddKeymapCommand : IConfiguratorCommand<Keymappings, Keymapping>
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
        private Keymapping _item;

        /// <summary>
        /// Initializes a new instance of the AddKeymapCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="device">Device instance.</param>
        public AddKeymapCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
            // The empty Keymapping carries no slot, so the resolver chooses where the new map
            // goes.
            _item = new Keymapping();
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
        /// Test if the AddCommand can execute with this configurator.
        /// Returns true, if the device is found.
        /// </summary>
        /// <param name="configurator">Configurator instance.</param>
        /// <returns>True if the configurator interacts with a standard Keymapping device.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null && _device != null)
            {
                // A configurator without the Keymappings feature returns false and leaves Error
                // unset.
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any((device) =>
                    {
                        // Devices are compared with Equals, so the outcome depends on how Device
                        // overrides it.
                        return device.Equals(_device);
                    });
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            return false;
        }

        /// <summary>
        /// Execute the Keymapping PostCommand.
        /// </summary>
        /// <param name="resolver">A Feature type resolver.</param>
        public void Execute(IFeatureResolver<Keymappings> resolver)
        {
            if (resolver != null)
            {
                IKeymappingsResolver keymappingsResolver = resolver as IKeymappingsResolver;
                // The resolver may replace _item through the ref, and the controller returns
                // whatever ends up in it.
                if (keymappingsResolver != null && keymappingsResolver.AddKeymap(_device, ref _item))
                {
                    Result = _item;
                }
                else
                {
                    // A failed add and a resolver without keymap support produce the same message.
                    Error = string.Format("Add keymap failed for {0}.", _item);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
