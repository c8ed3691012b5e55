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
    /// Add Keymap to Slot Command.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class AddKeymapToSlotCommand : IConfiguratorCommand<Keymappings, Keymapping>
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
        /// Initializes a new instance of the AddKeymapToSlotCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="slot">Device slot instance.</param>
        /// <param name="device">Device instance.</param>
        public AddKeymapToSlotCommand(ITextLogger logger, int slot, Device device)
        {
            // The logger is stored but not used by any code in this class.
            _logger = logger;
            _device = device;
            // A new, empty Keymapping is created for each command, and only its Slot is set before
            // the resolver fills in the rest.
            _item = new Keymapping();
            _item.Slot = slot;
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
                // The device is matched only on configurators that report the Keymappings feature,
                // so unsupported devices return false without setting Error.
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any((device) =>
                    {
                        // Devices are matched through Equals, so what counts as the same device
                        // depends on how Device overrides it.
                        return device.Equals(_device);
                    });
                }
            }
            else
            {
                // A null device also lands here, so this message appears even when only the device
                // is missing.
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
                // The ref lets the resolver replace _item, so Result holds whatever map the
                // resolver produced.
                if (keymappingsResolver != null && keymappingsResolver.AddKeymap(_device, ref _item))
                {
                    Result = _item;
                }
                else
                {
                    // A resolver that is not an IKeymappingsResolver also lands here, reported as
                    // a failed add.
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
