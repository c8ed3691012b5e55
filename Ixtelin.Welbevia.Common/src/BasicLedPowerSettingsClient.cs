/*
 * Creates a private HTTP helper on construction and defines no requests here.
 */
namespace Ixtelin.Welbevia.Common
{
    public partial class BasicLedPowerSettingsClient
    {
        private HttpConnectionHelper _http;

        public BasicLedPowerSettingsClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
