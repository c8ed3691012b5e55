using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.LedPowerStateLib.Commands;
using Contract.LedPowerStateLib;

namespace Controller.LedPowerStateLib
{
    /// <summary>
    /// Represents a factory class for creating command instances.
    /// </summary>
    public class LedPowerStateCommandFactory : ICommandFactory<LedPowerStateCommandFactory>
    {
        /// <summary>
        /// The logger is shared by the factory and all the commands it builds.
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// Initializes a new <see cref="LedPowerStateCommandFactory"/> instance.
        /// </summary>
        public LedPowerStateCommandFactory(ITextLogger logger)
        {
            // The logger is held only so it can be passed on to each command this factory creates.
            _logger = logger;
        }

        /// <summary>
        /// Creates a command to perform a specified operation. 
        /// Note: this configurator does not have any all command, since it is
        /// not a linkable feature.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // This feature is not linkable, so no command exists to read every instance of it.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Every factory call except PutCommand throws NotImplementedException, so only the put
        /// path can be used through this factory.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a command to perform a specified operation. 
        /// Note: this configurator does not have any post command, since it is
        /// not a linkable feature.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a command to perform a specified operation. 
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // The 'as' casts yield null rather than throwing: a parameter that is not a
            // LedPowerState reaches the command as a null setting, and a TFeature/TResult pair
            // other than LedPowerState/bool makes this method return null.
            return new PutLedPowerStateCommand(_logger, parameter as Contract.LedPowerStateLib.LedPowerState) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Creates a command to perform a specified operation. 
        /// Note: this configurator does not have any delete command, since it is
        /// not a linkable feature.
        /// </summary>
        public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            throw new NotImplementedException();
        }
    }
}
