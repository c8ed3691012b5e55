using System;

namespace Common.FirmwareCheckLib
{
    /// <summary>
    /// Tells whether a product's firmware answers on a handle. Device detection (066) uses the
    /// check whose PID matches the plugged device and falls back to the power switch otherwise;
    /// checks are registered as a collection (049 NoDevice adds the default one).
    /// </summary>
    public interface IFirmwareCheck
    {
        /// <summary>
        /// Product id this check serves.
        /// </summary>
        UInt32 PID { get; }

        /// <summary>
        /// Starts watching the device on this handle.
        /// </summary>
        bool DeviceAdded(UInt32 pid, UInt64 handle);

        /// <summary>
        /// Stops watching the handle.
        /// </summary>
        bool DeviceRemoved(UInt64 handle);

        /// <summary>
        /// Returns whether the query reached the firmware; IsAlive then holds its answer.
        /// </summary>
        bool IsFirmwareAlive(UInt64 handle, ref bool IsAlive);
    }
}
