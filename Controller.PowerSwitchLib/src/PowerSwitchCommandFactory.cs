/*
 * Builds configurator commands for the power switch controller, and only the get request yields a
 * command: a by-device power switch read for the device passed as the parameter.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.PowerSwitchLib.Commands;

namespace Controller.PowerSwitchLib
{
    public class PowerSwitchCommandFactory : ICommandFactory<PowerSwitchCommandFactory>
    {
        /// <summary>
        /// Logger handed to each command this factory creates.
        /// </summary>
        private readonly ITextLogger _logger;

        public PowerSwitchCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Both casts use as, so a parameter that is not a Device reaches the command as null,
            // and a feature and result pair the command does not implement makes this return null
            // instead of throwing.
            return new GetActivePowerSwitchCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
