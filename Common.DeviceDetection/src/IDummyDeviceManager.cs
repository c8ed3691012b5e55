/*
 * Gives read-only access to a sequence of Device objects held as dummy devices.
 */
using System.Collections.Generic;
using Contract.Common;

namespace Common.DeviceDetection
{
    public interface IDummyDeviceManager
    {
        IEnumerable<Device> DummyDevices { get; }
    }
}
