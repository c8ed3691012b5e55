/*
 * Holds one HttpConnectionHelper, created at construction, for this client's LED power state
 * requests.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.LedPowerStateLib;

namespace Ixtelin.Welbevia.Common
{
    public partial class LedPowerStateClient
    {
        private HttpConnectionHelper _http;

        public LedPowerStateClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
