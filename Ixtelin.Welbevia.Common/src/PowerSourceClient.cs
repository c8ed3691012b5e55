/*
 * PowerSourceClient only creates and holds one HttpConnectionHelper per instance.
 */
namespace Ixtelin.Welbevia.Common
{
    public class PowerSourceClient
    {
        private HttpConnectionHelper _http;

        public PowerSourceClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
