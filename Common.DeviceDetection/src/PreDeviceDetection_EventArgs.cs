/*
 * Describes a device at the pre-added or pre-removed stage, before the filter has judged it. The
 * serial number is the one read for its handle, or an empty string when none was read.
 */
namespace Common.DeviceDetection
{
    using System;

    public class PreDeviceDetection_EventArgs : EventArgs, IEquatable<PreDeviceDetection_EventArgs>
    {
        public uint PID { get; private set; }
        public uint EID { get; private set; }
        public uint VID { get; private set; }
        public string SerialNumber { get; private set; }

        public PreDeviceDetection_EventArgs(uint pid, uint eid, uint vid, string serial)
        {
            PID = pid;
            EID = eid;
            VID = vid;
            SerialNumber = serial;
        }

        /// <summary>
        /// Compares all four values, including the serial number. DeviceDetection's
        /// PreDetectedDevices lookups compare only PID and EID and do not use this method.
        /// </summary>
        public bool Equals(PreDeviceDetection_EventArgs other)
        {
            if (other != null)
            {
                if (PID.Equals(other.PID) == true)
                {
                    if (EID.Equals(other.EID) == true)
                    {
                        if (VID.Equals(other.VID) == true)
                        {
                            if (SerialNumber.Equals(other.SerialNumber) == true)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
