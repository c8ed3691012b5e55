/*
 * Adds index-based access to a device's profiles to the feature resolver, along with rename,
 * duplicate and import operations; each one returns a success flag.
 */
using Common.Internal;
using Contract.Common;
using System;

namespace Common.ProfileLib
{
    public interface IProfileResolver : IFeatureResolver<Profile>
    {
        bool Count(Device device, ref Int32 item);
        bool GetAt(Int32 index, ref Profile item);
        bool Rename(Profile item);
        bool Duplicate(ref Profile item);
        bool Import(ref Profile item);
    }
}
