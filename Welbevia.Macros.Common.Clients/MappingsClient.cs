using System.Collections.Generic;
using Contract.MappingsLib;
using Ixtelin.Welbevia.Common;

namespace Welbevia.Macros.Common.Clients
{
    /// <summary>
    /// The button mappings for the macro module: the UI's MappingClient (api/Mappings:
    /// getbydevicehandle, getbyfeature, putbyfeature) and the mappings of all devices and profiles
    /// (getall), which the macro list and key binds search for a macro's bindings.
    /// </summary>
    public class MappingsClient : MappingClient
    {
        private readonly HttpConnectionHelper http = new HttpConnectionHelper();

        /// <summary>Every stored mappings set; empty when the service cannot give them.</summary>
        public List<Mappings> GetAll()
        {
            return HttpConnectionHelper.RunSync(() => http.GetAsync<List<Mappings>>("api/Mappings/getall")) ?? new List<Mappings>();
        }
    }
}
