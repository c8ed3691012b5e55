using Contract.MappingsLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The button mapping calls on api/Mappings.</summary>
    public partial class MappingClient
    {
        /// <summary>The device's mappings of its active profile; null when the call fails.</summary>
        public Mappings GetByDeviceHandle(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<Mappings>("Mappings", handle));
        }

        /// <summary>
        /// Fills mappings with the service's mappings for its device and profile (getbyfeature);
        /// false, leaving it, when there are none.
        /// </summary>
        public bool Get(ref Mappings mappings)
        {
            Mappings request = mappings;
            Mappings result = HttpConnectionHelper.RunSync(() => _http.SendAsync<Mappings>(HttpMethod.Post, "api/Mappings/getbyfeature", request));
            if (result == null)
                return false;
            mappings = result;
            return true;
        }

        public bool Set(Mappings mappings)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("Mappings", mappings));
        }
    }
}
