using System.Collections.Generic;
using Common.Configurator;
using Contract.Common;
using Common.Internal;

namespace Controller.BaseController
{
    /// <summary>
    /// Baseclass for getting a complete list of advanced features.
    /// </summary>
    /// <typeparam name="TFeature">Generic feature class.</typeparam>
    /// <typeparam name="TResult">Generic result value.</typeparam>
    public abstract class BaseAdvancedFeatureGetAllCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult> where TFeature : IFeature, new() where TResult: IList<TFeature>, new()
    {
        #region Fields

        /// <summary>
        /// Read-only logger instance field.
        /// </summary>
        protected readonly ITextLogger _logger;

        /// <summary>
        /// Result value.
        /// </summary>
        protected TResult _result;

        /// <summary>
        /// Configurator holding the devices.
        /// </summary>
        protected BaseConfigurator _configurator;

        #endregion

        #region Constructors

        /// <summary>
        /// Baseclass for getting a complete list of advanced features.
        /// </summary>
        /// <param name="logger">ITextLogger instance.</param>
        protected BaseAdvancedFeatureGetAllCommand(ITextLogger logger)
        {
            _logger = logger;
            // The list exists from construction, so Result is an empty list rather than null when
            // no device yields a feature.
            _result = new TResult();
            Error = string.Empty;
        }

        #endregion

        #region IConfiguratorCommand & IConfiguratorCommand<TFeature>
        public string Error { get; set; }

        public TResult Result
        {
            get { return _result; }
        }

        /// <summary>
        /// Checks if configurator is correct to perform command.
        /// </summary>
        /// <param name="configurator">Configurator configuration.</param>
        /// <returns>true if ok, false if not.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (configurator.HasFeature(new TFeature()))
                {
                    // Execute reads the devices from this stored configurator, so CanExecute must
                    // succeed first.
                    _configurator = configurator;
                    return true;
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            // False is returned with Error still empty when the configurator lacks the feature
            // type.
            return false;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="resolver">DeviceIntegration resolver object.</param>
        public void Execute(IFeatureResolver<TFeature> resolver)
        {
            // A null configurator here means CanExecute did not succeed first.
            if ((_configurator != null) && (resolver != null))
            {
                foreach(Device device in _configurator.Devices)
                {
                    TFeature feature = new TFeature();
                    feature.Device = device;

                    // Devices whose Get fails or yields null are skipped silently, so the list may
                    // be shorter than the device count, e.g. 2 of 3.
                    if (resolver.Get(ref feature) && (feature != null))
                    {
                        _result.Add(feature);
                    }
                }
            }
            else
            {
                Error += "Resolver is null";
            }
        }
        #endregion
    }
}
