using System;
using System.Linq;
using Common.Configurator;
using Common.Internal;
using Contract.Common;

using Feature = Contract.DPILimitsLib.DPILimits;
namespace Common.OnScreenDisplayLib
{
    /// <summary>
    /// Get DPILimits command
    /// </summary>
    public class GetDPILimitsCommand : IConfiguratorCommand<Feature, Feature>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        private Feature _result;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">Logger</param>
        /// <param name="device">Device</param>
        public GetDPILimitsCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
        }

        /// <summary>
        /// Get and set error message.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Property to retrieve the result.
        /// </summary>
        public Feature Result { get { return _result; } }

        /// <summary>
        /// This method checks if the configurator and device are valid.
        /// </summary>
        /// <param name="configurator">Configurator where the Device resides</param>
        /// <returns>A boolean in which true represents if it is valid</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                // Without the feature the method returns false and leaves Error unset, so a false
                // result does not always carry a message.
                if (configurator.HasFeature(Feature._id))
                {
                    // The command runs only for a device that this configurator currently lists,
                    // compared with Equals.
                    return configurator.Devices.Any(device => device.Equals(_device));
                }
            }
            else
            {
                Error = "Configurator is null";
            }
            return false;
        }

        /// <summary>
        /// This method executes the GetDPILimits
        /// </summary>
        /// <param name="resolver">(IFeatureResolver) an instance of the resolver for the command set</param>
        public void Execute(IFeatureResolver<Feature> resolver)
        {
            if ((resolver != null) && (_device != null))
            {
                // A fresh Feature is built on each call with only Device filled in, and the
                // resolver fills in the limits through the ref argument.
                _result = new Feature();
                _result.Device = _device;
                // On failure _result stays set to that partly filled Feature, so callers should
                // check the outcome before reading Result.
                if (!resolver.Get(ref _result))
                {
                    Error = string.Format("Get failed for {0}.", _device);
                    return;
                }
            }
            else
            {
                // This message is also used when the device is null, not only when the resolver is
                // null.
                Error = "Resolver is null";
            }
        }
    }
}
