/*
 * Creates the sensor calibration commands for the controller, one method per command, each passing
 * the shared logger plus the call's arguments to the command's constructor. Each method is generic
 * over the feature and result type and casts the new command with as. A type pair that does not
 * match the command's own IConfiguratorCommand types therefore yields null rather than an
 * exception, and the controller turns that null into an error response. The package registers this
 * class as the ICommandFactory for its own type.
 */
using System;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.SensorCalibrationLib;
using Controller.SensorCalibrationLib.Commands;

namespace Controller.SensorCalibrationLib
{
    public partial class SensorCalibrationCommandFactory : ICommandFactory<SensorCalibrationCommandFactory>
    {
        /// <summary>
        /// Handed unchanged to every command created here.
        /// </summary>
        private readonly ITextLogger _logger;

        public SensorCalibrationCommandFactory(ITextLogger logger)
        {
            _logger = logger;
        }

        public IConfiguratorCommand<TFeature, TResult> GetCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // The parameter is cast with as, so anything other than a Device reaches the command
            // as null.
            var result = new GetActiveSensorCalibrationCommand(_logger, parameter as Device) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> PutCommand<TFeature, TResult, TParam>(TParam parameter)
            where TFeature : IFeature
        {
            // Likewise, a parameter that is not a SensorCalibration is passed on as null.
            var result = new PutActiveSensorCalibrationCommand(_logger, parameter as SensorCalibration) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> StartSensorCalibrationCommand<TFeature, TResult>(Device device, Surface surface)
            where TFeature : IFeature
        {
            // For example, StartSensorCalibrationCommand<SensorCalibration, bool> returns the
            // command, but <SensorCalibration, Surface> returns null, because the command
            // implements only the bool result.
            var result = new StartSensorCalibrationCommand(_logger, device, surface) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> StopSensorCalibrationCommand<TFeature, TResult>(Device device)
            where TFeature : IFeature
        {
            var result = new StopSensorCalibrationCommand(_logger, device) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> RenameSurfaceCommand<TFeature, TResult>(Device device, Surface surface)
            where TFeature : IFeature
        {
            var result = new RenameSurfaceCommand(_logger, device, surface) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> DeleteSurfaceCommand<TFeature, TResult>(Device device, Guid guid)
            where TFeature : IFeature
        {
            var result = new DeleteSurfaceCommand(_logger, device, guid) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> AddSurfaceCommand<TFeature, TResult>(Device device, Surface surface)
            where TFeature : IFeature
        {
            var result = new AddSurfaceCommand(_logger, device, surface) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

        public IConfiguratorCommand<TFeature, TResult> GetSurfaceCommand<TFeature, TResult>(Device device, Guid guid)
            where TFeature : IFeature
        {
            var result = new GetSurfaceCommand(_logger, device, guid) as IConfiguratorCommand<TFeature, TResult>;

            return result;
        }

    }
}
