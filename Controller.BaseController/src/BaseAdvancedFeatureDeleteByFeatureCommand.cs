using System;
using Common.Configurator;
using Contract.Common;
using Common.Internal;

namespace Controller.BaseController
{
    /// <summary>
    /// Baseclass for deleting an advanced feature  by features.
    /// </summary>
    /// <typeparam name="TFeature">Generic feature class.</typeparam>
    /// <typeparam name="TResult">Generic result value.</typeparam>
    public abstract class BaseAdvancedFeatureDeleteByFeatureCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult> where TFeature : IFeature, new() where TResult: struct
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
        /// Feature instance.
        /// </summary>
        protected readonly TFeature _feature;

        #endregion

        #region Constructors

        /// <summary>
        /// Baseclass for deleting an advanced feature by features.
        /// </summary>
        /// <param name="logger">ITextLogger instance.</param>
        /// <param name="feature">Generic feature class.</param>
        protected BaseAdvancedFeatureDeleteByFeatureCommand(ITextLogger logger, TFeature feature)
        {
            _logger = logger;
            _feature = feature;
            // An empty Error means success to the controllers, so it must start empty.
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
                // The actual instance is checked, so the configurator must already hold this
                // feature before it can be deleted.
                if ((_feature != null) && (configurator.HasFeature(_feature)))
                {
                    foreach (Device device in configurator.Devices)
                    {
                        if (device.Equals(_feature.Device))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            // False is returned with Error still empty when the feature is missing or its device
            // does not match.
            return false;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="resolver">DeviceIntegration resolver object.</param>
        public void Execute(IFeatureResolver<TFeature> resolver)
        {
            if (resolver != null)
            {
                var retVal = resolver.Delete(_feature);
                // Error is set before the result so the controller reports a failed delete as a
                // server error even though a result exists.
                if (!retVal)
                {
                    Error = string.Format("Delete failed for {0}.", _feature);
                }

                // Boxing through object lets the bool be unboxed into TResult; this only succeeds
                // when TResult is bool.
                _result = (TResult)(object)retVal;
            }
            else
            {
                Error = "Resolver is null";
            }
        }
        #endregion
    }
}
