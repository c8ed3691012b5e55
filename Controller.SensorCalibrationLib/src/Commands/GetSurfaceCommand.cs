/*
 * Reads back one stored surface of a device. CanExecute checks that the configurator has the
 * SensorCalibration feature and knows the device. Execute then builds a Surface holding only the
 * requested Id and lets the resolver fill it in. The filled object becomes Result; failures set
 * Error and leave Result null.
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
    public class GetSurfaceCommand : IConfiguratorCommand<SensorCalibration, Surface>
    {
        private readonly ITextLogger _logger;
        private readonly Device _device;
        private readonly Guid _guid = Guid.Empty;
        #region Constructor
        public GetSurfaceCommand(ITextLogger logger, Device device, Guid guid)
        {
            _logger = logger;
            _device = device;
            _guid = guid;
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
            if (configurator != null)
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

                // The Id is the lookup key. The object is passed by ref, so GetSurface can
                // populate it or replace the reference outright; for example, a Surface whose Id
                // is the caller's Guid comes back as whatever the resolver returns.
                var result = new Surface { Id = _guid };

                // Result is assigned only on success, so a failed lookup leaves it at its default
                // of null.
                if (manager != null && manager.GetSurface(_device, ref result))
                {
                    Result = result;
                }
                else
                {
                    Error = string.Format("Get surface failed for {0}.", _device);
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
