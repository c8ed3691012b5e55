/*
 * Builds the commands that the DefaultMappings controller runs, handing each one the logger it was
 * given. Only the get-all and get-by-device requests produce a command; post, put and delete throw
 * NotImplementedException.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.DefaultMappingsLib.Commands;

namespace Controller.DefaultMappingsLib
{
    public class DefaultMappingsCommandFactory : ICommandFactory<DefaultMappingsCommandFactory>
    {
        private readonly ITextLogger _logger;

        public DefaultMappingsCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // The 'as' cast returns null instead of throwing when the new command does not
            // implement IConfiguratorCommand for the requested TFeature and TResult.
            return new GetAllDefaultMappingsCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device becomes a null device here, and a mismatched
            // TFeature or TResult makes the cast return null.
            return new GetDefaultMappingsCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Post, put and delete requests reach this factory but get no command from it.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new System.NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new System.NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new System.NotImplementedException();
        }
    }
}
