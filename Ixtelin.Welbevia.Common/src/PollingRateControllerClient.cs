/*
 * Gives each PollingRateControllerClient its own HttpConnectionHelper for backend requests,
 * created in the constructor.
 */
using Contract.PollingRateLib;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Common
{
    public partial class PollingRateControllerClient
    {
        private HttpConnectionHelper _http;

        public PollingRateControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
