/*
 * Builds, for DPILimitsController, the command that reads one device's DPI limits; the container
 * supplies this factory through DPILimitsControllerPackage's registration. GetCommand makes a new
 * GetActiveDPILimitsCommand on each call, with the shared logger and the given device, whatever
 * TFeature is.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using System;
using DPILimitsCommands = Controller.DPILimitsLib.Commands;

namespace Controller.DPILimitsLib
{
    /// <summary>
    /// Supplies the DPI limits command; only Get is supported, the others throw
    /// NotImplementedException.
    /// </summary>
    public class DPILimitsCommandFactory : ICommandFactory<DPILimitsCommandFactory>
    {
        #region Private Fields

        /// <summary>
        /// Handed to every command this factory builds.
        /// </summary>
        private readonly ITextLogger _logger;

        #endregion

        #region Constructor

        public DPILimitsCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        #endregion

        /// <summary>
        /// This method and the Post, Put and Delete methods throw rather than yield null, so a
        /// caller asking for them fails at once; DPILimitsController has only the Get action.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // Yields null unless TFeature and TResult are both DPILimits; a non-Device parameter
            // reaches the command as null.
            var retVal = new DPILimitsCommands.GetActiveDPILimitsCommand(_logger, parameter as Device);
            // The run-time cast also checks TResult, so GetCommand<DPILimits, bool, Device>
            // returns null even though a command was built.
            return retVal as IConfiguratorCommand<TFeature, TResult>;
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
