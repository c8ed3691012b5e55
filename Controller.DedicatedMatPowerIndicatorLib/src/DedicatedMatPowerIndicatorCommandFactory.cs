using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DedicatedMatPowerIndicatorLib;
using System;
using DedicatedMatPowerIndicatorCommands = Controller.DedicatedMatPowerIndicatorLib.Commands;

namespace Controller.DedicatedMatPowerIndicatorLib
{
    /// <summary>
    /// Supplies the mat power indicator commands by HTTP verb; only Get and Put are supported, the others
    /// throw NotImplementedException.
    /// </summary>
    public class DedicatedMatPowerIndicatorCommandFactory : ICommandFactory<DedicatedMatPowerIndicatorCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public DedicatedMatPowerIndicatorCommandFactory(ITextLogger logger)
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
            // Yields null unless TFeature and TResult are both DedicatedMatPowerIndicator; a non-Device parameter
            // reaches the command as null.
            var retVal = new DedicatedMatPowerIndicatorCommands.GetActiveDedicatedMatPowerIndicatorCommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless the parameter is a DedicatedMatPowerIndicator and TResult is bool.
            var retVal = new DedicatedMatPowerIndicatorCommands.PutActiveDedicatedMatPowerIndicatorCommand(_logger, parameter as DedicatedMatPowerIndicator);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
