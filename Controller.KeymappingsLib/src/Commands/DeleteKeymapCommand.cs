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
    /// Delete Keymap Command.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore",
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public class DeleteKeymapCommand : IConfiguratorCommand<Keymappings, bool>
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
        /// The guid.
        /// </summary>
        private readonly Guid _guid = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the DeleteKeymapCommand class.
        /// </summary>
        /// <param name="logger">TextLogger instance.</param>
        /// <param name="device">A device instance.</param>
        /// <param name="guid">The guid to be deleted.</param>
        public DeleteKeymapCommand(ITextLogger logger, Device device, Guid guid)
        {
            _logger = logger;
            _device = device;
            _guid = guid;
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
        /// Test if the DeleteCommand can execute with this configurator.
        /// Returns true, if the device is found.
        /// </summary>
        /// <param name="configurator">Configurator instance.</param>
        /// <returns>True if the configurator interacts with a standard Keymapping device.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            // Unlike the other commands, _device is not null-checked here; a null device simply
            // matches nothing, since the Equals call is made on each listed device.
            if (configurator != null)
            {
                if (configurator.HasFeature(Keymappings._id))
                {
                    return configurator.Devices.Any((device) =>
                    {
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
                // Result stays false unless the resolver confirms the delete, and Guid.Empty is
                // passed on unchanged.
                if (keymappingsResolver != null && keymappingsResolver.DeleteKeymap(_device, _guid))
                {
                    Result = true;
                }
                else
                {
                    // The message names the device rather than the guid that was to be deleted.
                    Error = string.Format("Delete keymap failed for {0}.", _device);
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
    }
}
