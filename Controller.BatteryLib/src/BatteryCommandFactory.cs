/*
 * Builds the battery commands a configurator controller runs, handing each the logger supplied at
 * construction. Get-all and get-by-device requests yield Battery commands; the caller's generic
 * type arguments decide, through the casts, whether a command or null comes back.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.BatteryLib.Commands;

namespace Controller.BatteryLib
{
    public class BatteryCommandFactory : ICommandFactory<BatteryCommandFactory>
    {
        private readonly ITextLogger _logger;

        public BatteryCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            // The cast yields null unless GetAllActiveBatteryCommand also implements the requested
            // IConfiguratorCommand<TFeature, TResult>, so a mismatched request returns null rather
            // than throwing.
            return new GetAllActiveBatteryCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as a null device, and the
            // result is likewise null unless the command implements the requested type.
            return new GetActiveBatteryCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
