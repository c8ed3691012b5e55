/*
 * Builds logo lighting effect commands for the configurator. Only the put and post routes produce
 * commands, and both create a PutLogoLightingEffectCommand bound to the injected device feature
 * resolver. The get, get-all and delete routes throw NotImplementedException.
 */
namespace Controller.LogoLightingEffectLib
{
    using Common.Configurator;
    using Common.GlobalAppSettingsLib;
    using Common.Internal;
    using Contract.Common;
    using Contract.LogoLightingEffectLib;
    using System;
    using _Commands = Controller.LogoLightingEffectLib.Commands;

    public class LogoLightingEffectCommandFactory : ICommandFactory<LogoLightingEffectCommandFactory>
    {
        private readonly IDeviceFeatureResolver<LogoLightingEffect> _effect;
        private readonly IGlobalAppSettings _appSettings;
        private readonly ITextLogger _logger = null;

        public LogoLightingEffectCommandFactory(ITextLogger logger, IDeviceFeatureResolver<LogoLightingEffect> effect, IGlobalAppSettings appSettings)
        {
            _logger = logger;
            _effect = effect;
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
            // The parameter is cast with as, so an argument that is not a LogoLightingEffect
            // reaches the command as null. The returned command is null when TFeature and TResult
            // do not match LogoLightingEffect and bool.
            return new _Commands.PutLogoLightingEffectCommand(_logger, parameter as LogoLightingEffect, _effect) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Differs from the post route only in also passing the global app settings. This
            // selects the four-argument constructor, which writes an info log before setting the
            // effect.
            return new _Commands.PutLogoLightingEffectCommand(_logger, parameter as LogoLightingEffect, _effect, _appSettings) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
