/*
 * Wraps adding a surface to one device as a configurator command. CanExecute checks that the
 * configurator has the SensorCalibration feature and lists the device. Execute then hands the
 * surface to the resolver's AddSurface. Outcomes come back through the Result and Error properties
 * rather than by return value or exception.
 */
using System.Linq;

using Common.Configurator;
using Common.Internal;
using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Controller.SensorCalibrationLib.Commands
{
    public class AddSurfaceCommand : IConfiguratorCommand<SensorCalibration, Surface>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        /// <summary>
        /// Not readonly because it is passed by ref to AddSurface, which may replace it; the value
        /// left there becomes Result.
        /// </summary>
        private Surface _surface;
        #region Constructor
        public AddSurfaceCommand(ITextLogger logger, Device device, Surface surface)
        {
            _logger = logger;
            _device = device;
            _surface = surface;
        }
        #endregion
        #region Implement Interface - IConfiguratorCommand<SensorCalibration,Surface>
        public string Error
        {
            get;
            set;
        }


        public Surface Result
        {
            get;
            private set;
        }

        public bool CanExecute(BaseConfigurator configurator)
        {
            if (configurator != null && _device != null)
            {
                if (configurator.HasFeature(SensorCalibration._id))
                {
                    // Returns false without setting Error when the feature is missing or no
                    // configurator device equals this one.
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
                // A resolver that does not implement ISensorCalibrationResolver becomes null here,
                // and the command reports it as a failure below.
                var manager = resolver as ISensorCalibrationResolver;

                if (manager != null && manager.AddSurface(_device, ref _surface))
                {
                    Result = _surface;
                }
                else
                {
                    Error = string.Format("Rename custom mouse mat failed for {0}.", _surface);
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
