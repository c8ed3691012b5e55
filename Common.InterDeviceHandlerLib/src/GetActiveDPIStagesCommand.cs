using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DPIStagesLib;
using System;

namespace Common.InterDeviceHandlerLib
{
    /// <summary>
    /// Reads the DPI stages and active stage index of one device. Result stays null unless the get
    /// succeeds with a non-null value.
    /// </summary>
    public class GetActiveDPIStagesCommand : IConfiguratorCommand<DPIStages, DPIStages>
    {
        private DPIStages _result;

        private readonly Device _device;
        private readonly ITextLogger _logger;

        /// <summary>
        /// Constructor
        /// </summary>
        public GetActiveDPIStagesCommand(ITextLogger logger, Device device)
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
        public DPIStages Result => _result;
        
        /// <summary>
        /// Determines whether the command can be executed on a supplied configurator.
        /// </summary>
        /// <returns>True if the configurator has the dpi stages feature and the device. False otherwise.</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (configurator.HasFeature(DPIStages._id))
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
                // Only a null configurator sets Error; a missing feature or device returns false
                // without a message.
                Error = "Configurator is null";
            }

            return false;
        }

        /// <summary>
        /// Get the DPI stages for the given device from the resolver.
        /// </summary>
        /// <param name="resolver">Resolver used in command execution</param>
        public void Execute(IFeatureResolver<DPIStages> resolver)
        {
            if (resolver != null)
            {
                // Device must be filled in first because the resolver uses it to find which device
                // to read.
                var dpistages = new DPIStages();
                dpistages.Device = _device;
                if (resolver.Get(ref dpistages))
                {
                    // Get can replace the reference with null even when it returns true, which is
                    // treated as a failure.
                    if (dpistages != null)
                    {
                        _result = dpistages;
                        return;
                    }
                }

                // Covers both a false return and a null result.
                Error = $"Get failed for {_device}.";
                return;
            }

            Error = "Resolver is null";
        }
    }
}
