/*
 * Creates its own HttpConnectionHelper at construction and keeps it in a private field; the class
 * declares no other members.
 */
using Contract.ZentevikHue;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.HueModel
{
    public class LedBrightnessZentevikHueClient
    {
        private HttpConnectionHelper _http;

        public LedBrightnessZentevikHueClient()
        {
            _http = new HttpConnectionHelper();
        }
    }
}
