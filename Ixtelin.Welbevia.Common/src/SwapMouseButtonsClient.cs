/*
 * Gives each client its own HttpConnectionHelper, created in the constructor and kept in a private
 * field.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using WebApiContrib.Formatting;

namespace Ixtelin.Welbevia.Common
{
  public partial class SwapMouseButtonsClient
  {
    private HttpConnectionHelper _http = null;

    public SwapMouseButtonsClient()
    {
      _http = new HttpConnectionHelper();
    }
  }
}
