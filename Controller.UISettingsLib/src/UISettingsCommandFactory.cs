/*
 * Builds the UISettings command for each operation (get all, get by device, add, update, delete),
 * handing every command the one logger given at construction. Each generic method creates a
 * concrete command and converts it with `as` to IConfiguratorCommand<TFeature, TResult>, so type
 * arguments the command does not implement give null instead of an exception. Parameters are
 * converted with `as` too, so a parameter of the wrong type reaches the command constructor as
 * null.
 */
using Contract.Common;
using Controller.UISettingsLib.Commands;
using Common.Configurator;
using Common.Internal;
using Contract.UISettingsLib;

namespace Controller.UISettingsLib
{
    /// <summary>
    /// A UISettingsCommandFactory class implements ICommandFactory<UISettingsCommandFactory> interface for Controller.UISetttings Module
    /// </summary>
    public class UISettingsCommandFactory : ICommandFactory<UISettingsCommandFactory>
    {
        /// <summary>
        /// Shared by every command this factory creates.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Constructs UISettingsCommandFactory object
        /// </summary>
        /// <param name="logger"></param>
        public UISettingsCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        #region ICommandFactory<UISettingsCommandFactory> Interface Methods

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            return new GetAllUISettingsCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Any parameter that is not a Device becomes a null device here.
            return new GetUISettingsCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Add, update and delete all take the settings object itself as the parameter, not a
            // device.
            return new AddNewUISettingsCommand(_logger, parameter as Contract.UISettingsLib.UISettings) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            return new PutUISettingsCommand(_logger, parameter as Contract.UISettingsLib.UISettings) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            return new DeleteUISettingsCommand(_logger, parameter as Contract.UISettingsLib.UISettings) as IConfiguratorCommand<TFeature, TResult>;
        }

        #endregion
    }
}
