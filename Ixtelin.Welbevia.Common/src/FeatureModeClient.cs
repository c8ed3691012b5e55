/*
 * Holds one HttpConnectionHelper, created at construction, for this client's feature mode
 * requests.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Contract.Feature.Mode;

namespace Ixtelin.Welbevia.Common
{
    public class FeatureModeClient
    {
        private HttpConnectionHelper _http;

        public FeatureModeClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
