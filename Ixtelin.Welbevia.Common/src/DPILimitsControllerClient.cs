/*
 * Holds one HttpConnectionHelper, created at construction, for this client's requests on DPI
 * limits.
 */
using Contract.DPILimitsLib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtelin.Welbevia.Common
{
    public partial class DPILimitsControllerClient
    {
        private HttpConnectionHelper _http;

        public DPILimitsControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
