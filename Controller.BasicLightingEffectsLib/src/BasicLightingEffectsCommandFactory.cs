/*
 * Builds configurator commands for the basic lighting effects feature, handing each one the logger
 * and device feature resolver it was given. Only the post and put requests produce a command, and
 * both create the same put command, which applies the setting to the device as soon as it is
 * constructed, so asking for the command already performs the change.
 */
#region --- Using directives ---
using System;
using Contract.Common;
using Contract.BasicLightingEffectsLib;
using Common.Configurator;
using Common.Internal;
using Controller.BasicLightingEffectsLib.Commands;
#endregion

namespace Controller.BasicLightingEffectsLib
{
    public class BasicLightingEffectsCommandFactory : ICommandFactory<BasicLightingEffectsCommandFactory>
    {
        #region Members

        /// <summary>
        /// Resolver that pushes a BasicLightingEffects setting to its device; it is passed
        /// unchanged into every command this factory creates.
        /// </summary>
        private readonly IDeviceFeatureResolver<Contract.BasicLightingEffectsLib.BasicLightingEffects> _effects;
        private readonly ITextLogger _logger = null;

        #endregion

        #region CTor

        public BasicLightingEffectsCommandFactory(
            ITextLogger logger,
            IDeviceFeatureResolver<Contract.BasicLightingEffectsLib.BasicLightingEffects> effects)
        {
            _logger = logger;
            _effects = effects;
        }

        #endregion

        #region ICommandFactory<BasicLightingEffectsCommandFactory> Members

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
            // If the parameter is not a BasicLightingEffects, the as cast gives null and the
            // command is built with a null setting.
            var param = parameter as Contract.BasicLightingEffectsLib.BasicLightingEffects;
            // The outer as cast yields null rather than throwing whenever the created command does
            // not implement the requested IConfiguratorCommand type; the controller asks for
            // BasicLightingEffects with a bool result.
            return new PutBasicLightingEffectsCommand(_logger, param, _effects) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult,TParam>(TParam parameter) where TFeature : IFeature
        {
            // Same conversion and same command as the post path, so post and put behave
            // identically.
            var param = parameter as Contract.BasicLightingEffectsLib.BasicLightingEffects;
            return new PutBasicLightingEffectsCommand(_logger, param, _effects) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
