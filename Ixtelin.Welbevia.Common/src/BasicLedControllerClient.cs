/*
 * Holds its own HTTP helper, created at construction, and sends no requests here.
 */
namespace Ixtelin.Welbevia.Common
{
    public class BasicLedControllerClient
    {
        private HttpConnectionHelper _http;

        public BasicLedControllerClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
