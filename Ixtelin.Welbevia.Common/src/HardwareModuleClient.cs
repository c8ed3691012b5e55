/*
 * Holds one HttpConnectionHelper, created at construction, for this client's hardware module
 * requests.
 */
using Contract.HardwareModuleLib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtelin.Welbevia.Common
{
    public class HardwareModuleClient 
    {
        private HttpConnectionHelper _http;

        public HardwareModuleClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
