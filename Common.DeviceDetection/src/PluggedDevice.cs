/*
 * Records one raw plug notification by product, edition, vendor and handle. DeviceDetection adds
 * an entry on arrival and, on removal, builds an equal instance to find it, so equality over all
 * four fields decides which entry is found.
 */
namespace Common.DeviceDetection
{
    using System;

    public class PluggedDevice : IEquatable<PluggedDevice>
    {
        public uint PID { get; private set; }
        public uint EID { get; private set; }
        public uint VID { get; private set; }
        public long HANDLE { get; private set; }

        public PluggedDevice(uint pid, uint eid, uint vid, long handle)
        {
            PID = pid;
            EID = eid;
            VID = vid;
            HANDLE = handle;
        }

        public override int GetHashCode()
        {
            int hash = 19;
            // Each field is folded in as hash times 87 plus the field's hash, starting from 19, so
            // equal instances hash equally.
            hash = hash * 87 + PID.GetHashCode();
            hash = hash * 87 + EID.GetHashCode();
            hash = hash * 87 + VID.GetHashCode();
            hash = hash * 87 + HANDLE.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PluggedDevice);
        }

        public override string ToString()
        {
            // Lists the four fields, one per line.
            return "PID: " + PID + Environment.NewLine +
                   "EID: " + EID + Environment.NewLine +
                   "VID: " + VID + Environment.NewLine +
                   "HANDLE: " + HANDLE;
        }

        //Member Methods

        public bool Equals(PluggedDevice other)
        {
            // Null never matches, and every field must be equal, so the same device on a new
            // handle counts as a different entry.
            if (other != null)
            {
                if (PID.Equals(other.PID) == true)
                {
                    if (EID.Equals(other.EID) == true)
                    {
                        if (VID.Equals(other.VID) == true)
                        {
                            if (HANDLE.Equals(other.HANDLE) == true)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
