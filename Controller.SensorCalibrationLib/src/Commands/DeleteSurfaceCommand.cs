/*
 * Wraps deleting one stored surface, identified by Guid, from a device. CanExecute requires the
 * SensorCalibration feature and a matching device in the configurator, and Execute asks the
 * resolver to delete it. Success sets Result to true; any failure leaves Result false and writes
 * Error.
 */
using System;
using System.Linq;

using Common.Configurator;
using Common.Internal;
using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Controller.SensorCalibrationLib.Commands
{
    public class DeleteSurfaceCommand : IConfiguratorCommand<SensorCalibration, bool>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        /// <summary>
        /// The constructor overwrites this initialiser, so the field holds whatever Guid the caller
        /// passed, Guid.Empty included.
        /// </summary>
        private readonly Guid _guid = Guid.Empty;
        #region Constructor
        public DeleteSurfaceCommand(ITextLogger logger, Device device, Guid guid)
        {
            _logger = logger;
            _device = device;
            _guid = guid;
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
                    // Matching relies on Device.Equals. Without the feature or a match, the method
                    // returns false and Error stays unset.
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

                // A resolver of the wrong type and a rejected delete both reach the same error
                // branch.
                if (manager != null && manager.DeleteSurface(_device, _guid))
                {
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
