/*
 * Stops sensor calibration on one device. CanExecute requires the SensorCalibration feature and
 * the device among the configurator's devices, and Execute calls the resolver's StopCalibration
 * with only the device. A true Result marks success; a failed stop or a wrong resolver type fills
 * Error instead.
 */
using System.Linq;

using Common.Configurator;
using Common.Internal;
using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Controller.SensorCalibrationLib.Commands
{
    public class StopSensorCalibrationCommand : IConfiguratorCommand<SensorCalibration, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        #region Constructor
        public StopSensorCalibrationCommand(ITextLogger logger, Device device)
        {
            _logger = logger;
            _device = device;
        }
        #endregion
        #region Implement Interface - IConfiguratorCommand<SensorCalibration,bool>
        public string Error
        {
            get;
            set;
        }


        public bool Result
        {
            get;
            private set;
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null)
            {
                if (configurator.HasFeature(SensorCalibration._id))
                {
                    // Returns false without an Error when the feature is absent or the device is
                    // not found; only a null configurator sets Error.
                    return configurator.Devices.Any(device => device.Equals(_device));
                }
            }
            else
            {
                Error = "Configurator is null";
            }

            return false;
        }

        public void Execute(IFeatureResolver<SensorCalibration> resolver)
        {
            if (resolver != null)
            {
                var manager = resolver as ISensorCalibrationResolver;

                // No surface is needed, since the stop is addressed by device alone.
                if (manager != null && manager.StopCalibration(_device))
                {
                    Result = true;
                }
                else
                {
                    Error = string.Format("Stop calibration failed for {0}.", _device);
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
