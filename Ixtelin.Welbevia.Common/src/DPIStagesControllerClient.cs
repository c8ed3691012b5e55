/*
 * Holds one HttpConnectionHelper, created at construction, for this client's requests on DPI
 * stages.
 */
using Contract.DPIStagesLib;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtelin.Welbevia.Common
{
    public partial class DPIStagesControllerClient
    {
        private HttpConnectionHelper _http;

        public DPIStagesControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
