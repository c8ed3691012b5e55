/*
 * Contract for turning a device's function lock on or off and reporting success.
 */
using Contract.Common;

namespace Common.MappingsLib
{
    public interface IMappingsFunctionLock
    {
        bool SetFunctionLock(Device pDevice, bool bEnabled);
    }
}
