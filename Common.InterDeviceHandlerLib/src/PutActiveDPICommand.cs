using Common.Configurator;
using Common.Internal;
using Contract.DPILib;
using System;

namespace Common.InterDeviceHandlerLib
{
    /// <summary>
    /// Writes one DPI value to the device named inside it. Result is true only when the resolver
    /// reports the set succeeded.
    /// </summary>
    public class PutActiveDPICommand : IConfiguratorCommand<DPI, bool>
    {
        private bool _result;

        /// <summary>
        /// dpi to put
        /// </summary>
        private readonly DPI _dpi;

        /// <summary>
        /// textlogger member
        /// </summary>
        private readonly ITextLogger _logger;
    
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Logger to use</param>
        /// <param name="dpi">Dpi to set</param>
        public PutActiveDPICommand(ITextLogger logger, DPI dpi)
        {
            _logger = logger;
            _dpi = dpi;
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
            // Only a null configurator records an Error; other rejections return false with Error
            // left empty.
            if (configurator != null)
            {
                if (configurator.HasFeature(DPI._id))
                {
                    foreach (var dev in configurator.Devices)
                    {
                        // The target device comes from the DPI value itself, so the caller must
                        // set Device before building this command.
                        if (dev.Equals(_dpi.Device))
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
        public void Execute(IFeatureResolver<DPI> resolver)
        {
            if (resolver != null)
            {
                // Result mirrors the resolver's return, and Error is filled only on failure, so
                // callers can check either one.
                var success = resolver.Set(_dpi);
                if (!success)
                {
                    Error = $"Set failed for {_dpi}.";
                }

                _result = success;
                return;
            }

            // With a null resolver Result keeps its default of false.
            Error = "Resolver is null";
        }
    }
}
