/*
 * Checks feature support either for a device or by product id alone.
 */
using System;
using Contract.Common;

namespace Common.Configurator
{
    public interface IFeatureManager
    {
        bool HasFeature(Device device, Guid guid);
        bool HasFeature(uint pid, Guid guid);
    }
}
