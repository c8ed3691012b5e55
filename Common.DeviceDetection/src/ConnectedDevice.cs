/*
 * Wraps a Device so it can sit in the connected-device list. Equality, hashing and ToString are
 * all forwarded to the wrapped Device, so two wrappers match whenever their devices do.
 */
namespace Common.DeviceDetection
{
    using Contract.Common;
    using System;

    public class ConnectedDevice : IEquatable<ConnectedDevice>
    {
        public Device Device { get; set; }

        public
        ConnectedDevice(Device device)
        {
            Device = device;
        }

        public override int GetHashCode()
        {
            int hash = 19;
            // Seed 19 times 87 gives 1653, plus the device hash, so equal devices give equal
            // hashes as Equals requires.
            hash = hash * 87 + Device.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ConnectedDevice);
        }

        public override string ToString()
        {
            return Device.ToString();
        }

        public bool Equals(ConnectedDevice other)
        {
            return (other != null) && Device.Equals(other.Device);
        }
    }
}
