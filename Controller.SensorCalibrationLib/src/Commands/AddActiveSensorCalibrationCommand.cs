/*
 * Exposes the add-by-device command for the active sensor calibration, with all behaviour taken
 * from the generic base command and a SensorCalibration result.
 */
using Common.Configurator;
using Common.Internal;

using Contract.Common;
using Contract.SensorCalibrationLib;

using Controller.BaseController;

namespace Controller.SensorCalibrationLib.Commands
{
    public class AddActiveSensorCalibrationCommand : BaseAdvancedFeatureAddByDeviceCommand<SensorCalibration, SensorCalibration>
    {
        public AddActiveSensorCalibrationCommand(ITextLogger logger, Device device)
            : base(logger, device)
        {
        }
    }
}
