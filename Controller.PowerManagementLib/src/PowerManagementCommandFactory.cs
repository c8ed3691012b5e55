/*
 * Builds the power-management commands that the controller runs through the configurator manager.
 * Get requests yield the active-setting command for a device, put requests yield the setting
 * update, and GetPowerState yields the on/off query. Each command gets the factory's logger. The
 * generic parameters serve only as cast targets, so mismatched types come back as null instead of
 * raising errors.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.PowerManagementLib;
using Controller.BaseController;
using Controller.PowerManagementLib.Commands;

namespace Controller.PowerManagementLib
{
    public class PowerManagementCommandFactory : ICommandFactory<PowerManagementCommandFactory>
    {
        private readonly ITextLogger _logger;

        public PowerManagementCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device becomes null here and is passed to the command
            // unchanged.
            var device = parameter as Device;
            return new GetActivePowerManagementCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            var item = parameter as PowerManagement;
            return new PutActivePowerManagementCommand(_logger, item) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only &lt;PowerManagement, bool&gt; matches GetPowerStateCommand's interface; other type
        /// arguments, such as &lt;PowerManagement, string&gt;, make the cast return null.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetPowerState<TFeature, TResult>(Device device) where TFeature : IFeature
        {
            return new GetPowerStateCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;
        }
    }
}
