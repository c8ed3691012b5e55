/*
 * Builds the LED brightness region commands that the controller runs. Only GET and PUT are
 * supported, and GetAll, Post and Delete throw NotSupportedException. Each supported method casts
 * the parameter with "as", so a parameter that is not a LedBrightnessRegion becomes a null region.
 * It also casts the new command to the requested interface with "as", which yields null when the
 * type arguments do not match. Callers therefore must check the returned command for null.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.LedBrightnessRegionLib;
using Controller.LedBrightnessRegionLib.Commands;
using System;

namespace Controller.LedBrightnessRegionLib
{
    public class LedBrightnessRegionCommandFactory : ICommandFactory<LedBrightnessRegionCommandFactory>
    {
        private readonly ITextLogger _logger;

        public LedBrightnessRegionCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Gives a non-null command only when TFeature and TResult are both
            // LedBrightnessRegion.
            return new GetActiveLedBrightnessRegionCommand(_logger, parameter as LedBrightnessRegion) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Gives a non-null command only for TFeature LedBrightnessRegion with TResult bool.
            return new PutActiveLedBrightnessRegionCommand(_logger, parameter as LedBrightnessRegion) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotSupportedException();
        }
    }
}
