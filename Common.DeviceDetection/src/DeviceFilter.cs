/*
 * One monitored handle together with the pid and eid it was accepted under, compared by value on
 * all three fields.
 */
namespace Common.DeviceDetection
{
    using System;

    public class DeviceFilter : IEquatable<DeviceFilter>
    {
        public uint _pid;
        public uint _eid;
        public long _handle;

        public DeviceFilter(uint pid, uint eid, long handle)
        {
            _pid = pid;
            _eid = eid;
            _handle = handle;
        }

        public override int GetHashCode()
        {
            var hash = 19;
            // unchecked lets the multiplication wrap instead of throwing. For pid 1, eid 0 and
            // handle 0, the three steps give 1654, 143898 and 12519126.
            hash = unchecked(hash * 87 + _pid.GetHashCode());
            hash = unchecked(hash * 87 + _eid.GetHashCode());
            hash = unchecked(hash * 87 + _handle.GetHashCode());
            return hash;
        }

        public bool Equals(DeviceFilter other)
        {
            return (other != null)
                   && _pid.Equals(other._pid)
                   && _eid.Equals(other._eid)
                   && _handle.Equals(other._handle);
        }
    }
}
