using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.LedPowerSettingsLib;
using System;
using LedPowerSettingsCommands = Controller.LedPowerSettingsLib.Commands;

namespace Controller.LedPowerSettingsLib
{
    /// <summary>
    /// Supplies the LED power settings commands by HTTP verb; only Get and Put are supported, the
    /// others throw NotImplementedException.
    /// </summary>
    public class LedPowerSettingsCommandFactory : ICommandFactory<LedPowerSettingsCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public LedPowerSettingsCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        #endregion

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless TFeature and TResult are both LedPowerSettings; a non-Device
            // parameter reaches the command as null.
            var retVal = new LedPowerSettingsCommands.GetActiveLedPowerSettingsCommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless the parameter is a LedPowerSettings and TResult is bool.
            var retVal = new LedPowerSettingsCommands.PutActiveLedPowerSettingsCommand(_logger, parameter as LedPowerSettings);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
