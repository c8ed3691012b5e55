using Contract.Common;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The profile calls the screens make and wait for (api/Profile/...): a failed call gives null
    /// or false, after it is logged.
    /// </summary>
    public partial class ProfileControllerClient
    {
        /// <summary>The device's active profile (api/Profile/getbydevicehandle).</summary>
        public Profile GetActiveProfileByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<Profile>("Profile", handle));
        }

        /// <summary>All of the device's profiles (api/Profile/getprofilesbydevicehandle); empty when the call fails.</summary>
        public List<Profile> GetProfilesByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetAsync<List<Profile>>("api/Profile/getprofilesbydevicehandle?handle=" + handle))
                ?? new List<Profile>();
        }

        /// <summary>How many profiles the device has (api/Profile/getcountbydevicehandle); 0 when the call fails.</summary>
        public int GetCountByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetValueAsync("api/Profile/getcountbydevicehandle?handle=" + handle, 0));
        }

        /// <summary>Makes the profile the device's active one and saves it (api/Profile/putbyfeature).</summary>
        public bool Set(Profile item)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("Profile", item));
        }

        /// <summary>A new profile for the device (api/Profile/addbydevice); null when the service made none.</summary>
        public Profile Add(Device device)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync<Profile>(HttpMethod.Post, "api/Profile/addbydevice", device));
        }

        public bool Delete(Profile item)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Profile/deletebyfeature", item));
        }

        /// <summary>Gives the profile (same ProfileId) its new Name.</summary>
        public bool Rename(Profile item)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync(HttpMethod.Post, "api/Profile/renamebyfeature", item));
        }

        /// <summary>A copy of the profile under a new id (api/Profile/duplicatefeature).</summary>
        public Profile Duplicate(Profile item)
        {
            return HttpConnectionHelper.RunSync(() => _http.SendAsync<Profile>(HttpMethod.Post, "api/Profile/duplicatefeature", item));
        }
    }
}
