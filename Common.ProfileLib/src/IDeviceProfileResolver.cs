/*
 * Joins the profile resolver contracts and adds a readable and writable integer Id.
 */
using Common.Internal;
using Contract.Common;

namespace Common.ProfileLib
{
    public interface IDeviceProfileResolver : IProfileResolver, IFeatureResolver<Profile>
    {
        int Id { get; set; }
    }
}
