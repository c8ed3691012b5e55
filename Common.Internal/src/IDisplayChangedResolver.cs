/*
 * Reads a device's screen setting type into the ref byte and reports success as a bool.
 */
using Contract.Common;

namespace Common.Internal
{
    public interface IDisplayChangedResolver
    {
        bool GetScreenSettingType(Device pDevice, ref byte screenType);
    }
}
