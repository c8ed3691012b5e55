/*
 * Holds one device's loaded profiles and the profile marked active. Both are data-contract members
 * that serialization can write, and the constructor starts them as an empty list and a blank
 * profile.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Resolver.Storage.ProfileLib
{
    [DataContract(Name = "ProfileInfo", Namespace = Constants.Namespace)]
    public class ProfileInfo
    {
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public List<Profile> Profiles;

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public Profile ActiveProfile;

        public ProfileInfo()
        {
            ActiveProfile = new Profile();
            Profiles = new List<Profile>();
        }
    }
}
