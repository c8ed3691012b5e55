/*
 * Builds configurator commands for lighting effects, giving each one the logger and device feature
 * resolver that the factory was constructed with. Post and Put both produce a
 * PutLightingEffectsCommand. Only Put also passes the global app settings, so the two paths differ
 * just in that dependency.
 */
using Common.Configurator;
using Common.GlobalAppSettingsLib;
using Common.Internal;
using Contract.Common;
using Contract.LightingEffectsLib;
using Controller.LightingEffectsLib.Commands;
using System;

namespace Controller.LightingEffectsLib
{
    public class LightingEffectsCommandFactory : ICommandFactory<LightingEffectsCommandFactory>
    {
        private readonly IDeviceFeatureResolver<LightingEffects> _effects;
        private readonly IGlobalAppSettings _appSettings;
        private readonly ITextLogger _logger;

        public LightingEffectsCommandFactory(ITextLogger logger, IDeviceFeatureResolver<LightingEffects> effects,
            IGlobalAppSettings appSettings)
        {
            _logger = logger;
            _effects = effects;
            _appSettings = appSettings;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Both casts use as. A parameter that is not a LightingEffects reaches the command as
            // null, and a TFeature/TResult pair the command does not implement makes this return
            // null instead of throwing.
            return new PutLightingEffectsCommand(_logger, parameter as LightingEffects, _effects) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Passing the app settings as a fourth argument selects a different constructor
            // overload than Post uses.
            return new PutLightingEffectsCommand(_logger, parameter as LightingEffects, _effects, _appSettings) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
