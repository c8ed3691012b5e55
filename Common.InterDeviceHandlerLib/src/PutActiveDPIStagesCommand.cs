using Common.Configurator;
using Common.Internal;
using Contract.DPIStagesLib;
using System;

namespace Common.InterDeviceHandlerLib
{
    /// <summary>
    /// Writes a full DPI stages set, including the active index, to the device named inside it.
    /// </summary>
    public class PutActiveDPIStagesCommand : IConfiguratorCommand<DPIStages, bool>
    {
        private bool _result;

        /// <summary>
        /// dpi stages to put
        /// </summary>
        private readonly DPIStages _dpistages;

        /// <summary>
        /// textlogger member
        /// </summary>
        private readonly ITextLogger _logger;
    
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Logger to use</param>
        public PutActiveDPIStagesCommand(ITextLogger logger, DPIStages dpistages)
        {
            _logger = logger;
            _dpistages = dpistages;
            Error = string.Empty;
        }

        /// <summary>
        /// Encapsulates an error string from attempting a command
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Encapsulates the boolean result of attempting a bool command
        /// </summary>
        public bool Result => _result;

        /// <summary>
        /// Determines whether the command can be executed on a supplied configurator.
        /// </summary>
        /// <param name="configurator">The configurator where the command will be executed</param>
        /// <returns>True if executable, false if not</returns>
        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                // Checks the DPI stages feature, separate from the plain DPI feature, so a device
                // may accept one command type and reject the other.
                if (configurator.HasFeature(DPIStages._id))
                {
                    foreach (var dev in configurator.Devices)
                    {
                        // The device is taken from the stages object, which therefore needs its
                        // Device set before construction.
                        if (dev.Equals(_dpistages.Device))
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
        /// Executes a configurator command
        /// </summary>
        public void Execute(IFeatureResolver<DPIStages> resolver)
        {
            if (resolver != null)
            {
                // A failed set leaves Result false and records the stages in Error for logging.
                var success = resolver.Set(_dpistages);
                if (!success)
                {
                    Error = $"Set failed for {_dpistages}.";
                }

                _result = success;
                return;
            }

            // A null resolver leaves Result false as well.
            Error = "Resolver is null";
        }
    }
}
