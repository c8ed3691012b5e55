/*
 * Checks whether a device, given as a Device or a pid, has a feature identified by a Guid.
 */
using System;
using Contract.Common;

namespace Common.Internal
{
    public interface IInternalFeatureManager
    {
        bool HasFeature(Device device, Guid guid);
        bool HasFeature(uint pid, Guid guid);
    }
}
