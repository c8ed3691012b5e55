/*
 * Starts sensor calibration of a device on a given surface. CanExecute checks that the
 * configurator has the SensorCalibration feature and lists the device. Execute then forwards the
 * surface's SurfaceID and Id to the resolver's StartCalibration. Result becomes true on success,
 * and any failure, including a missing resolver, is reported through Error.
 */
using System.Linq;

using Common.Configurator;
using Common.Internal;
using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Controller.SensorCalibrationLib.Commands
{
    public class StartSensorCalibrationCommand : IConfiguratorCommand<SensorCalibration, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        /// <summary>
        /// Only SurfaceID and Id are read from it, so the rest of the Surface has no effect on the
        /// start.
        /// </summary>
        private Surface _surface;
        #region Constructor
        public StartSensorCalibrationCommand(ITextLogger logger, Device device, Surface surface)
        {
            _logger = logger;
            _device = device;
            _surface = surface;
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
                    // Unlike in the rename and add commands, a null device is not rejected up
                    // front here; it simply finds no match, and the method returns false.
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

                // A null _surface fails the start and sets Error here.
                // The controller doesn't check the surface for this action.
                if (manager != null && _surface != null && manager.StartCalibration(_device, _surface.SurfaceID, _surface.Id))
                {
                    // Result stays false on every failure path, so only Error tells a failed start
                    // apart from one that was never executed.
                    Result = true;
                }
                else
                {
                    Error = string.Format("Start calibration failed for {0}.", _device);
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
