using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.PollingRateLib;
using System;
using PollingRateCommands = Controller.PollingRateLib.Commands;

namespace Controller.PollingRateLib
{
    /// <summary>
    /// Supplies the polling rate commands by HTTP verb; only Get and Put are supported, the others
    /// throw NotImplementedException.
    /// </summary>
    public class PollingRateCommandFactory : ICommandFactory<PollingRateCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public PollingRateCommandFactory(ITextLogger logger)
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
            // Yields null unless TFeature and TResult are both PollingRate; a non-Device parameter
            // reaches the command as null.
            var retVal = new PollingRateCommands.GetActivePollingRateCommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless the parameter is a PollingRate and TResult is bool.
            var retVal = new PollingRateCommands.PutActivePollingRateCommand(_logger, parameter as PollingRate);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
