using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using WebApiContrib.Formatting;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Reads a service answer as T, whichever of its formats the service chose for it: protobuf
    /// (what HttpConnectionHelper.Client asks for) or JSON.
    /// </summary>
    public static class HttpResponseExtensions
    {
        private static readonly IEnumerable<MediaTypeFormatter> _formatters = new MediaTypeFormatter[]
        {
            new ProtoBufFormatter(),
            new JsonMediaTypeFormatter(),
            new XmlMediaTypeFormatter(),
        };

        public static Task<T> GetItemAsync<T>(this HttpResponseMessage response)
        {
            return response.Content.ReadAsAsync<T>(_formatters);
        }
    }
}
