/*
 * Holds one HttpConnectionHelper, created at construction, for this client's gaming mode requests.
 */
using Contract.GamingModeLib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtelin.Welbevia.Common
{
    public partial class GamingModeControllerClient
    {
        private HttpConnectionHelper _http;

        public GamingModeControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
