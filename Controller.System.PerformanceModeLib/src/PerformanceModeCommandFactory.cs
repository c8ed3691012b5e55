/*
 * Builds the performance-mode commands that the advanced-feature controller runs, choosing one
 * concrete command per verb and casting it to the interface that the caller's type arguments ask
 * for. Get-all, get and put each create a fresh command that shares the one logger held by the
 * factory, while post and delete throw NotImplementedException. Every cast uses as, so a type
 * mismatch yields null instead of an exception.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.System.PerformanceModeLib;
using Controller.BaseController;
using Controller.System.PerformanceModeLib.Commands;
using SimpleInjector;
using SimpleInjector.Packaging;
using System;
using System.Web.Http;

namespace Controller.System.PerformanceModeLib
{
    public class PerformanceModeCommandFactory : ICommandFactory<PerformanceModeCommandFactory>
    {
        /// <summary>
        /// Logger handed to every command this factory creates.
        /// </summary>
        private readonly ITextLogger _logger;
        /// <summary>
        /// ctr
        /// </summary>
        /// <param name="logger"></param>
        public PerformanceModeCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>()
            where TFeature : IFeature
        {
            // The as cast returns null when the command does not implement
            // IConfiguratorCommand<TFeature, TResult> for the requested type arguments.
            return new GetAllActivePerformanceModeCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as null rather than failing
            // here.
            return new GetActivePerformanceModeCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) 
            where TFeature : IFeature
        {
            // As with get, a parameter that is not a PerformanceMode is passed on as null.
            return new PutActivePerformanceModeCommand(_logger, parameter as PerformanceMode) as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) 
            where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
