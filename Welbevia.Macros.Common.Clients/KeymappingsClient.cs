using System.Collections.Generic;
using Contract.KeymappingsLib;
using Ixtelin.Welbevia.Common;

namespace Welbevia.Macros.Common.Clients
{
    /// <summary>
    /// The keymaps (Hypershift and the other key layers) for the macro module: the UI's
    /// KeymappingClient (api/Keymappings getbyfeature), the keymaps of all devices and profiles
    /// (getall) and storing a device's changed keymaps (putbyfeature).
    /// </summary>
    public class KeymappingsClient : KeymappingClient
    {
        private readonly HttpConnectionHelper http = new HttpConnectionHelper();

        /// <summary>Every stored keymaps set; empty when the service cannot give them.</summary>
        public List<Keymappings> GetAll()
        {
            return HttpConnectionHelper.RunSync(() => http.GetAsync<List<Keymappings>>("api/Keymappings/getall")) ?? new List<Keymappings>();
        }

        public bool Set(Keymappings keymappings)
        {
            return HttpConnectionHelper.RunSync(() => http.PutByFeatureAsync("Keymappings", keymappings));
        }
    }
}
