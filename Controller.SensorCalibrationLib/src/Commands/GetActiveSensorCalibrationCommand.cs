/*
 * Exposes the get-by-device command for the active sensor calibration; the generic base command
 * supplies the checks and execution and returns a SensorCalibration.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.SensorCalibrationLib;
using Controller.BaseController;

namespace Controller.SensorCalibrationLib.Commands
{
    public class GetActiveSensorCalibrationCommand : BaseAdvancedFeatureGetByDeviceCommand<SensorCalibration, SensorCalibration>
    {
        public GetActiveSensorCalibrationCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
