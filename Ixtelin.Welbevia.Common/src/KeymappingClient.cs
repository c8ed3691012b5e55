/*
 * Holds one HttpConnectionHelper, created at construction, for this client's key-mapping requests.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.MappingsLib;
using Contract.KeymappingsLib;

namespace Ixtelin.Welbevia.Common
{
    public partial class KeymappingClient
    {
        private HttpConnectionHelper _http;

        public KeymappingClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
