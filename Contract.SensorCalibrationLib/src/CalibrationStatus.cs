using System.Runtime.Serialization;

namespace Contract.SensorCalibrationLib
{
    /// <summary>
    /// Calibration status values. The numbers are fixed, so keep them when adding members.
    /// </summary>
    public enum CalibrationStatus
    {
        /// <summary>
        /// Below all real states, so a default of 0 means Started, not Invalid.
        /// </summary>
        [EnumMember]Invalid = -1,
        [EnumMember]Started = 0,
        [EnumMember]Stopped = 1,
        [EnumMember]Halted = 2,
        [EnumMember]Reset = 3,
        [EnumMember]NormalSpeed = 4,
        [EnumMember]OverSpeed = 5,
        // No sensor answered; the UI does not pass this status on (210 DeviceEventsClient).
        [EnumMember]NoDeviceDetected = 6,
    }
}
