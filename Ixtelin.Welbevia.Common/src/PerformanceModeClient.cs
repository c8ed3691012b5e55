/*
 * Gives each PerformanceModeClient its own HttpConnectionHelper, created in the constructor.
 */
namespace Ixtelin.Welbevia.Common
{
    public partial class PerformanceModeClient
    {
        private HttpConnectionHelper _http;

        public PerformanceModeClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
