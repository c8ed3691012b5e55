using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.HardwareModuleLib.Commands;

namespace Controller.HardwareModuleLib
{
    /// <summary>
    /// command factory class for HardwareModule
    /// </summary>
    public partial class HardwareModuleCommandFactory : ICommandFactory<HardwareModuleCommandFactory>
    {
        /// <summary>
        /// logger to be passed into concrete commands
        /// </summary>
        private readonly ITextLogger _logger;

        /// <summary>
        /// an arg-taking constructor
        /// </summary>
        /// <param name="logger">A common logger</param>
        public HardwareModuleCommandFactory(ITextLogger logger)
        {
            // This one logger instance is handed to every command the factory creates.
            _logger = logger;
        }

        #region ICommandFactory Members

        /// <summary>
        /// Get all HardwareModules associated with all devices
        /// </summary>
        /// <typeparam name="TFeature">The interface type</typeparam>
        /// <typeparam name="TResult">The result type</typeparam>
        /// <returns>A HardwareModule list for all devices</returns>
        public IConfiguratorCommand<TFeature, TResult> GetAllCommand<TFeature, TResult>() where TFeature : IFeature
        {
            // The "as" cast yields null rather than throwing when TFeature or TResult do not match
            // HardwareModule and List<HardwareModule>, so callers must use exactly those type
            // arguments.
            return new GetAllHardwareModuleCommand(_logger) as IConfiguratorCommand<TFeature, TResult>;
        }

        /// <summary>
        /// Get HardwareModule associated with a particular device
        /// </summary>
        /// <typeparam name="TFeature">The interface type</typeparam>
        /// <typeparam name="TResult">The result type</typeparam>
        /// <typeparam name="TParam">The param type</typeparam>
        /// <param name="parameter">The device to get the HardwareModule for</param>
        /// <returns>The HardwareModule for a particular device</returns>
        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
        {
            // A parameter that is not a Device reaches the command as null through the "as" cast;
            // no exception is raised here.
            return new GetHardwareModuleCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;
        }

        #endregion
    }
}
