using System;
using Common.Configurator;
using Contract.Common;
using Common.Internal;

namespace Controller.BaseController
{
    /// <summary>
    /// Baseclass for adding a basic feature by features.
    /// </summary>
    /// <typeparam name="TFeature">Generic feature class.</typeparam>
    /// <typeparam name="TResult">Generic result value.</typeparam>
    public abstract class BaseBasicFeatureAddByFeatureCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult> where TFeature : IFeature, new () where TResult: struct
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
        protected TFeature _feature;

        #endregion

        #region Constructors

        /// <summary>
        /// Baseclass for adding a basic feature by features.
        /// </summary>
        /// <param name="logger">ITextLogger instance.</param>
        /// <param name="feature">Generic feature class.</param>
        protected BaseBasicFeatureAddByFeatureCommand(ITextLogger logger, TFeature feature)
        {
            // The caller keeps ownership of the feature; Execute passes it by ref, so the resolver
            // may replace this field.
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
            if ((_feature != null) && (configurator != null))
            {
                // A fresh TFeature only carries the feature type, so this asks whether the
                // configurator supports the type at all, not this instance.
                if (configurator.HasFeature(new TFeature()))
                {
                    foreach (Device device in configurator.Devices)
                    {
                        // Device equality decides the match, so the feature's device must compare
                        // equal to one the configurator holds.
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

            // False is returned with Error still empty when the type is unsupported or no device
            // matches.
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
                if (_feature != null)
                {
                    // Passed by ref so a feature returned by the resolver replaces the one held
                    // here.
                    var retVal = resolver.Add(ref _feature);
                    // Boxing through object lets the bool be unboxed into TResult; this only
                    // succeeds when TResult is bool, and any other struct throws
                    // InvalidCastException.
                    _result = (TResult)(object)retVal;
                }
                else
                {   
                    Error = string.Format("_feature is null");
                }
            }
            else
            {
                Error = "Resolver is null";
            }
        }
        #endregion
    }
}
