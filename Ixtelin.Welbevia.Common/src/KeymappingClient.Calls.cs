using Contract.KeymappingsLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The keymap calls on api/Keymappings.</summary>
    public partial class KeymappingClient
    {
        /// <summary>
        /// Fills keymappings with the service's keymaps for its device and profile (getbyfeature);
        /// false, leaving it, when there are none.
        /// </summary>
        public bool Get(ref Keymappings keymappings)
        {
            Keymappings request = keymappings;
            Keymappings result = HttpConnectionHelper.RunSync(() => _http.SendAsync<Keymappings>(HttpMethod.Post, "api/Keymappings/getbyfeature", request));
            if (result == null)
                return false;
            keymappings = result;
            return true;
        }
    }
}
