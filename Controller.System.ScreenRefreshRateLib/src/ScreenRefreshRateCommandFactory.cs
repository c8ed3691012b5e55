/*
 * Builds the commands that the screen refresh rate controller hands to the configurator manager,
 * each with the logger received at construction. Get-all, get-by-device, put and get-by-feature
 * requests each map to one concrete command, while post and delete throw NotSupportedException.
 * Each command is cast with as to the interface the caller asks for, so if TFeature or TResult
 * does not match the command's own type arguments, the caller gets null instead of an exception.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.System.ScreenRefreshRateLib;
using Controller.System.ScreenRefreshRateLib.Commands;

namespace Controller.System.ScreenRefreshRateLib
{ 
    public class ScreenRefreshRateCommandFactory : ICommandFactory<ScreenRefreshRateCommandFactory>
    {
        private readonly ITextLogger _logger;
        public ScreenRefreshRateCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            return new GetAllActiveScreenRefreshRateCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // The parameter is cast to Device with as, so a parameter of any other type yields a
            // command built with a null device.
            return new GetActiveScreenRefreshRateCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            return new PutActiveScreenRefreshRateCommand(_logger, parameter as ScreenRefreshRate) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the Screen Refresh Rate Command.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetScreenRefreshRateCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // The controller's getbyfeature action reaches this by casting its injected factory.
            // If the parameter is not a ScreenRefreshRate, the command's CanExecute and Execute
            // only record an error.
            return new GetScreenRefreshRateCommand(_logger, parameter as ScreenRefreshRate) as IConfiguratorCommand<TFeature, TResult>;
        }
    }
}
