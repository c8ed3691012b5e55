using System;
using Common.Configurator;
using Contract.Common;
using Common.Internal;

namespace Controller.BaseController
{
    /// <summary>
    /// Baseclass for adding a basic feature by device.
    /// </summary>
    /// <typeparam name="TFeature">Generic feature class.</typeparam>
    /// <typeparam name="TResult">Generic result value.</typeparam>
    public abstract class BaseBasicFeatureAddByDeviceCommand<TFeature, TResult> : IConfiguratorCommand<TFeature, TResult> where TFeature : IFeature, new () where TResult: TFeature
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
        /// Device instance.
        /// </summary>
        protected readonly Device _device;

        #endregion

        #region Constructors

        /// <summary>
        /// Baseclass for adding a basic feature by device.
        /// </summary>
        /// <param name="logger">ITextLogger instance.</param>
        /// <param name="device">Device class.</param>
        protected BaseBasicFeatureAddByDeviceCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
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
                // A fresh TFeature only carries the feature type, so this checks type support
                // before the device is matched.
                if (configurator.HasFeature(new TFeature()))
                {
                    foreach (Device device in configurator.Devices)
                    {
                        if (device.Equals(_device))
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

            // False is returned with Error still empty when the type is unsupported or the device
            // is unknown.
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

                // The feature is built here from the device alone; the resolver fills in the rest
                // through the ref argument.
                TFeature feature = new TFeature();
                feature.Device = _device;

                // The resolver may swap the instance through ref, so a null replacement counts as
                // failure even when Add returns true.
                if (resolver.Add(ref feature) && (feature != null))
                {
                    // The constraint TResult : TFeature makes this a downcast, which throws if the
                    // resolver returned a TFeature that is not a TResult.
                    _result = (TResult)feature;
                }
                else
                {
                    Error = string.Format("Add failed for {0}.", _device);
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
