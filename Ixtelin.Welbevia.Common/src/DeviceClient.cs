/*
 * The static constructor creates one HTTP helper that every use of this static class shares.
 */
using System.Net.Http;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Common
{
    public static partial class DeviceClient
    {
        private static HttpConnectionHelper _http;

        static DeviceClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
