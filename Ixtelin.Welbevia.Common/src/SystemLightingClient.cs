/*
 * Declares one part of a partial lighting client whose only shown state is an HTTP helper.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using WebApiContrib.Formatting;

namespace Ixtelin.Welbevia.Common
{
  /// <summary>
  /// Constructs a private HttpConnectionHelper per instance.
  /// </summary>
  public partial class SystemLightingClient
  {
    /// <summary>
    /// Set only by the constructor below.
    /// </summary>
    private HttpConnectionHelper _http = null;

    public SystemLightingClient()
    {
      _http = new HttpConnectionHelper();
    }
  }
}
