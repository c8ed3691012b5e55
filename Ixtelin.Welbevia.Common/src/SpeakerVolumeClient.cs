/*
 * Gives each speaker volume client its own HttpConnectionHelper, created in the constructor and
 * held in a private field.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using Contract.Audio.SpeakerVolumeLib;
using WebApiContrib.Formatting;


namespace Ixtelin.Welbevia.Common
{
  public class SpeakerVolumeClient
  {
    private HttpConnectionHelper _http = null;

    public SpeakerVolumeClient()
    {
      _http = new HttpConnectionHelper();
    }
  }
}
