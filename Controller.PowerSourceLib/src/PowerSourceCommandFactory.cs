/*
 * Builds configurator commands for the power source feature, handing the logger received at
 * construction to each command it creates. Only GetCommand produces a command; every other verb
 * throws NotSupportedException.
 */
using Controller.PowerSourceLib.Commands;
using Contract.Common;
using Common.Configurator;
using Common.Internal;

namespace Controller.PowerSourceLib
{
    public class PowerSourceCommandFactory : ICommandFactory<PowerSourceCommandFactory>
    {
        private readonly ITextLogger _logger;

        public PowerSourceCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature {
            throw new System.NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature {
            // Both casts use as, so a parameter that is not a Device gives the command a null
            // device, and a TFeature/TResult pair the command does not implement returns null
            // instead of throwing.
            return new GetActivePowerSourceCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature {
            throw new System.NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature {
            throw new System.NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature {
            throw new System.NotSupportedException();
        }

    }
}
