/*
 * Creates its own HTTP helper at construction and defines no requests here.
 */
namespace Ixtelin.Welbevia.Common
{
    public class DeviceUISettingsClient
    {
        private HttpConnectionHelper _http;

        public DeviceUISettingsClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
