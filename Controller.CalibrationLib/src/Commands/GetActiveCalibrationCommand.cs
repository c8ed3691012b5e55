/*
 * Gets the calibration for one device. All of its behaviour comes from the base by-device get
 * command, and the factory supplies the Device.
 */
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.CalibrationLib.Commands
{
    public class GetActiveCalibrationCommand : BaseAdvancedFeatureGetByDeviceCommand<Calibration,Calibration>
    {
        public GetActiveCalibrationCommand(ITextLogger logger, Device device) : base(logger, device)
        {

        }
    }
}
