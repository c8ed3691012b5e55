using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.GamingModeLib;
using System;
using GamingModeCommands = Controller.GamingModeLib.Commands;

namespace Controller.GamingModeLib
{
    /// <summary>
    /// Supplies the gaming mode commands by HTTP verb; only Get and Put are supported, the others
    /// throw NotImplementedException.
    /// </summary>
    public class GamingModeCommandFactory : ICommandFactory<GamingModeCommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public GamingModeCommandFactory(ITextLogger logger)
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
            // Yields null unless TFeature and TResult are both GamingMode; a non-Device parameter
            // reaches the command as null.
            var retVal = new GamingModeCommands.GetActiveGamingModeCommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless the parameter is a GamingMode and TResult is bool.
            var retVal = new GamingModeCommands.PutActiveGamingModeCommand(_logger, parameter as GamingMode);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
