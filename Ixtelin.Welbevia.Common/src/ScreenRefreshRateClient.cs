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

    /// <summary>The device's screen refresh rate at the service (api/ScreenRefreshRate/getbydevicehandle); null when the service cannot give it.</summary>
    public Contract.System.ScreenRefreshRateLib.ScreenRefreshRate GetByDeviceHandle(long handle)
    {
      return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<Contract.System.ScreenRefreshRateLib.ScreenRefreshRate>("ScreenRefreshRate", handle));
    }

    /// <summary>Sends the chosen rate (api/ScreenRefreshRate/putbyfeature); true when the service set it.</summary>
    public System.Threading.Tasks.Task<bool> Set(Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
    {
      return _http.PutByFeatureAsync("ScreenRefreshRate", item);
    }
  }
}
