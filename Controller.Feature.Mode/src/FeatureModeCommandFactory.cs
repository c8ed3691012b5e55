/*
 * Maps the generic get-all, get, put, post and delete requests onto the concrete feature-mode
 * commands, sharing one injected logger with each command it creates. Post and delete throw
 * NotSupportedException, so only get-all, get and put produce commands.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.Feature.Mode;
using System;
using Controller.Feature.Mode.Commands;

namespace Controller.Feature.Mode
{
    public class FeatureModeCommandFactory : ICommandFactory<FeatureModeCommandFactory>
    {

        private readonly ITextLogger _logger;

        public FeatureModeCommandFactory(ITextLogger logger)
        {
            this._logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // The as cast yields null instead of throwing when the caller's type arguments differ
            // from FeatureMode and List<FeatureMode>, so callers must ask for exactly those.
            return new GetAllFeatureModeCommand(this._logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as a null device, and the
            // result is null unless TFeature and TResult are FeatureMode and FeatureMode.
            return new GetFeatureModeCommand(this._logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // The put command only matches TResult bool; a parameter that is not a FeatureMode is
            // passed on as null.
            return new PutFeatureModeCommand(this._logger, parameter as FeatureMode) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }
    }
}
