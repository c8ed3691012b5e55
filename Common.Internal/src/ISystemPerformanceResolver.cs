/*
 * Reads a device's fan control type into the ref byte and returns a bool result.
 */
using Contract.Common;

namespace Common.Internal
{
    public interface ISystemPerformanceResolver
    {
        bool GetFanControlType(Device pDevice, ref byte fanControlType);
    }
}
