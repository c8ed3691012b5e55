using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using WebApiContrib.Formatting;

namespace Ixtelin.Welbevia.Common
{
  /// <summary>
  /// Owns its own HttpConnectionHelper, created when the client is constructed.
  /// </summary>
  public class ScreenRefreshRateClient
  {
    private HttpConnectionHelper _http = null;

    public ScreenRefreshRateClient()
    {
      _http = new HttpConnectionHelper();
    }
  }
}
