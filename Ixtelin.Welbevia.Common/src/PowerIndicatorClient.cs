/*
 * Gives each PowerIndicatorClient its own HttpConnectionHelper for backend requests, created in
 * the constructor.
 */
using Contract.DedicatedMatPowerIndicatorLib;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Common
{
    public partial class PowerIndicatorClient
    {
        private HttpConnectionHelper _http;

        public PowerIndicatorClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
