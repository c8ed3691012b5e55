/*
 * Gives each PowerManagementClient its own HttpConnectionHelper, created in the constructor.
 */
namespace Ixtelin.Welbevia.Common
{
    public partial class PowerManagementClient
    {
        private HttpConnectionHelper _http;

        public PowerManagementClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
