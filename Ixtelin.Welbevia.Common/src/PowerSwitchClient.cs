/*
 * Gives each PowerSwitchClient its own HttpConnectionHelper, created in the constructor.
 */
namespace Ixtelin.Welbevia.Common
{
    public partial class PowerSwitchClient
    {
        private HttpConnectionHelper _http;

        public PowerSwitchClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
