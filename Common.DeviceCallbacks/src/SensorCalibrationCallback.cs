/*
 * Declares calibration status notifications carrying a handle, a CalibrationStatus and an untyped
 * data object, which handlers must cast for themselves. The SR event has the same signature.
 */
using Contract.SensorCalibrationLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnCalibrationStatusChange(long handle, CalibrationStatus status, object data);
    public delegate void OnCalibrationStatusChangeSR(long handle, CalibrationStatus status, object data);

    public interface ISensorCalibrationCallback
    {
        event OnCalibrationStatusChange CalibrationStatusChangeEvent;
        event OnCalibrationStatusChangeSR CalibrationStatusChangeSREvent;
        void CalibrationStatusChange(long handle, CalibrationStatus status, object data);
    }
}
