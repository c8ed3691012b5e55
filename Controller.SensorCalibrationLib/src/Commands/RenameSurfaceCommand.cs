/*
 * Wraps renaming a stored surface on a device. CanExecute needs a non-null configurator and
 * device, the SensorCalibration feature, and the device in the configurator's list. Execute passes
 * the whole Surface to the resolver's RenameSurface. Result turns true only on success, and every
 * failure path writes Error instead of throwing.
 */
using System.Linq;

using Common.Configurator;
using Common.Internal;
using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Controller.SensorCalibrationLib.Commands
{
    public class RenameSurfaceCommand : IConfiguratorCommand<SensorCalibration, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        /// <summary>
        /// The whole object is handed to the resolver; the command itself reads none of its fields,
        /// only formatting it into the error text.
        /// </summary>
        private readonly Surface _surface;
        #region Constructor
        public RenameSurfaceCommand(ITextLogger logger, Device device, Surface surface)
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
            // A null configurator and a null device both fall to the else branch and set the same
            // Error text.
            if (configurator != null && _device != null)
            {
                if (configurator.HasFeature(SensorCalibration._id))
                {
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

                // Short-circuit evaluation means RenameSurface is never called when the resolver
                // is not an ISensorCalibrationResolver.
                if (manager != null && manager.RenameSurface(_device, _surface))
                {
                    Result = true;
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
