/*
 * Exposes the put-by-feature command that applies a given SensorCalibration, relying wholly on the
 * generic base command and reporting a bool result.
 */
using Common.Configurator;
using Common.Internal;
using Contract.SensorCalibrationLib;
using Controller.BaseController;

namespace Controller.SensorCalibrationLib.Commands
{
    public class PutActiveSensorCalibrationCommand : BaseAdvancedFeaturePutByFeatureCommand<SensorCalibration, bool>
    {
        public PutActiveSensorCalibrationCommand(ITextLogger logger, SensorCalibration item)
            : base(logger, item)
        {
        }
    }
}
