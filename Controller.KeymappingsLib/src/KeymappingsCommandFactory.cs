using System;
using System.Diagnostics.CodeAnalysis;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.KeymappingsLib;
using Controller.KeymappingsLib.Commands;

namespace Controller.KeymappingsLib
{
    /// <summary>
    /// Concrete CommandFactory for Keymappings commands.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", 
        Justification = "The underscore is used for members to differentiate them from parameters.")]
    public partial class KeymappingsCommandFactory : ICommandFactory<KeymappingsCommandFactory>
    {
        /// <summary>
        /// A TextLogger object to send logging messages to.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Initializes a new instance of the KeymappingsCommandFactory class.
        /// </summary>
        /// <param name="logger">A TextLogger object to send logging messages to.</param>
        public KeymappingsCommandFactory(ITextLogger logger)
        {
            // The logger is handed to every command this factory builds, so all commands share one
            // logging target.
            _logger = logger;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the GetAll situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            // The "as" cast yields null when TFeature or TResult do not match the command's own
            // generic arguments, so callers must check for null instead of expecting an exception.
            return new GetAllActiveKeymappingsCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the GetFeature situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <typeparam name="TParam">The parameter for the GetCommand.</typeparam>
        /// <param name="parameter">The actual input parameter from the REST client.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // A parameter that is not a Device becomes null here rather than failing, and the
            // command then sees a null device.
            return new GetActiveKeymappingsCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the PutFeature situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <typeparam name="TParam">The parameter for the PutCommand.</typeparam>
        /// <param name="parameter">The actual input parameter from the REST client.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // A parameter that is not a Keymappings instance is passed on as null, so the command
            // itself must cope with a missing item.
            return new PutActiveKeymappingsCommand(_logger, parameter as Keymappings) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the SwitchActiveKeymapCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <typeparam name="TParam">The parameter for the SwitchActiveKeymapCommand.</typeparam>
        /// <param name="parameter">The actual input parameter from the REST client.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> SwitchActiveKeymapCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // As with the other factory methods, a mismatched parameter type or mismatched generic
            // arguments yield null, not an exception.
            return new SwitchActiveKeymappingCommand(_logger, parameter as Keymappings) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the RenameKeymapCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <param name="device">The device containing the keymapping.</param>
        /// <param name="keymap">The keymap to be renamed.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> RenameKeymapCommand<TFeature, TResult>(Device device, Keymapping keymap)
            where TFeature : IFeature
        {
            // No null checks happen here; a null device or keymap is caught later, if at all, by
            // the command's CanExecute.
            return new RenameKeymapCommand(_logger, device, keymap) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the DeleteKeymapCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <param name="device">The device containing the keymapping.</param>
        /// <param name="guid">The guid to be deleted.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> DeleteKeymapCommand<TFeature, TResult>(Device device, Guid guid)
            where TFeature : IFeature
        {
            // The guid is passed through unchecked, so Guid.Empty reaches the command unchanged.
            return new DeleteKeymapCommand(_logger, device, guid) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the AddKeymapCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <param name="device">The device containing the device.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> AddKeymapCommand<TFeature, TResult>(Device device)
            where TFeature : IFeature
        {
            // Each call builds a fresh command holding its own new Keymapping, so no state is
            // shared between requests.
            return new AddKeymapCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the AddKeymapCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <param name="device">The device containing the keymapping.</param>
        /// <param name="slot">The slot being added to.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> AddKeymapCommand<TFeature, TResult>(int slot, Device device)
            where TFeature : IFeature
        {
            // The slot value is not range-checked here; any int, including negative values,
            // reaches the command.
            return new AddKeymapToSlotCommand(_logger, slot, device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the DuplicateFeatureCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <param name="device">The device containing the feature.</param>
        /// <param name="keymap">KeymapMapping to be duplicated.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> DuplicateKeymapCommand<TFeature, TResult>(Device device, Keymapping keymap)
            where TFeature : IFeature
        {
            // The keymap is handed on by reference, and the command may replace it with the
            // duplicate the resolver returns.
            return new DuplicateKeymapCommand(_logger, device, keymap) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Gets the IConfiguratorCommand interface for the GetKeymappingsCommand situation.
        /// </summary>
        /// <typeparam name="TFeature">The Feature type.</typeparam>
        /// <typeparam name="TResult">The Command Result type.</typeparam>
        /// <typeparam name="TParam">The parameter for the GetCommand.</typeparam>
        /// <param name="parameter">The actual input parameter from the REST client.</param>
        /// <returns>An IConfiguratorCommand interface for the command.</returns>
        public IConfiguratorCommand<TFeature, TResult> GetKeymappingsCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // The result is null unless TFeature and TResult are both Keymappings, matching the
            // command's generic arguments.
            return new GetKeymappingsCommand(_logger, parameter as Keymappings) as IConfiguratorCommand<TFeature, TResult>;
        }
    }
}
