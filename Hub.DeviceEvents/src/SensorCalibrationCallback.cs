/*
 * Relays a calibration status change for a device handle to CalibrationStatusChangeEvent and then
 * CalibrationStatusChangeSREvent. The extra data travels as an untyped object, so subscribers must
 * cast it and may receive null.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using Contract.SensorCalibrationLib;

namespace Hub.DeviceEvents
{
    public class SensorCalibrationCallback : ISensorCalibrationCallback
    {
        public event OnCalibrationStatusChange CalibrationStatusChangeEvent;
        public event OnCalibrationStatusChangeSR CalibrationStatusChangeSREvent;

        public void CalibrationStatusChange(long handle, CalibrationStatus status, object data)
        {
            CalibrationStatusChangeEvent?.Invoke(handle, status, data);
            CalibrationStatusChangeSREvent?.Invoke(handle, status, data);
        }
    }
}
