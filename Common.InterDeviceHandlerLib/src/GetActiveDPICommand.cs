using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DPILib;
using System;

namespace Common.InterDeviceHandlerLib
{
    /// <summary>
    /// Reads the current DPI of one device through the configurator. Result stays null when the get
    /// fails or the configurator lacks the device.
    /// </summary>
    public class GetActiveDPICommand : IConfiguratorCommand<DPI, DPI>
    {
        private DPI _result;

        private readonly Device _device;
        private readonly ITextLogger _logger;

        /// <summary>
        /// Constructor
        /// </summary>
        public GetActiveDPICommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
            Error = string.Empty;
        }

        /// <summary>
        /// Error member
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Result of get command
        /// </summary>
        public DPI Result => _result;
        
        /// <summary>
        /// Determines whether the command can be executed on a supplied configurator.
        /// </summary>
        /// <returns>True if the configurator has the dpi feature and the device. False otherwise.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            // A null configurator is the only case that sets Error here; a missing feature or
            // device returns false silently.
            if (configurator != null)
            {
                // The device must both belong to this configurator and expose the DPI feature,
                // otherwise the resolver would be asked about a device it does not own.
                if (configurator.HasFeature(DPI._id))
                {
                    foreach (var dev in configurator.Devices)
                    {
                        if (dev.Equals(_device))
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

            return false;
        }

        /// <summary>
        /// Get the DPI for the given device from the resolver.
        /// </summary>
        /// <param name="resolver">Resolver used in command execution</param>
        public void Execute(IFeatureResolver<DPI> resolver)
        {
            if (resolver != null)
            {
                // The resolver locates the device through the Device field, so it must be set
                // before the call.
                var dpi = new DPI();
                dpi.Device = _device;
                if (resolver.Get(ref dpi))
                {
                    // Get may replace the reference, so a true return can still leave dpi null;
                    // that case is reported as a failure.
                    if (dpi != null)
                    {
                        _result = dpi;
                        return;
                    }
                }

                // Both a false return and a null result end here, leaving Result unchanged.
                Error = $"Get failed for {_device}.";
                return;
            }

            Error = "Resolver is null";
        }
    }
}
