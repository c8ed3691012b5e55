/*
 * Holds one HttpConnectionHelper, created at construction, for this client's function switch
 * requests.
 */
using Contract.System.FunctionSwitchLib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtelin.Welbevia.Common
{
    public partial class FunctionSwitchClient
    {
        private HttpConnectionHelper _http;

        public FunctionSwitchClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
