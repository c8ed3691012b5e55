/*
 * Builds a new DPI command object on each request, and every command gets the logger stored at
 * construction. Get-all, by-device get and put cast their command to the interface the caller
 * asked for, while post and delete throw. The caller picks the type arguments, so a mismatch
 * returns null instead of throwing.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DPILib;
using System;
using DPICommands = Controller.DPILib.Commands;

namespace Controller.DPILib
{
    public class DPICommandFactory : ICommandFactory<DPICommandFactory>
    {
        #region Private Fields

        private readonly ITextLogger _logger;

        #endregion

        public DPICommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The cast succeeds only when TFeature and TResult match an interface this command
        /// implements; otherwise the caller gets null.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            var retVal = new DPICommands.GetAllActiveDPICommand(_logger);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as null, because "as" does not
            // reject it.
            var retVal = new DPICommands.GetActiveDPICommand(_logger, parameter as Device);
            return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
             // The "as" cast likewise turns any non-DPI parameter into a null item passed to the
             // command.
             var retVal = new DPICommands.PutActiveDPICommand(_logger, parameter as DPI);
             return retVal as IConfiguratorCommand<TFeature, TResult>;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
