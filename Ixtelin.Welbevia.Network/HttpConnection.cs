/*
 * Sends GET, PUT and POST requests through a client obtained from a factory, with the route and
 * escaped arguments joined by BuildUrl into a relative address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Network
{
    /// <summary>
    /// Calls a service route relative to the HttpClient's base address with its arguments as the
    /// query string, e.g. GetAsync("api/zentevikhue/select", { group = "3" }) requests
    /// "api/zentevikhue/select?group=3".
    /// </summary>
    public class HttpConnection
    {
        /// <summary>
        /// Invoked anew on each request, so every call uses whatever client the factory returns at
        /// that moment.
        /// </summary>
        private readonly Func<HttpClient> _client;

        public HttpConnection(Func<HttpClient> client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public Task<HttpResponseMessage> GetAsync(string route, IDictionary<string, string> parameters)
        {
            return _client().GetAsync(BuildUrl(route, parameters));
        }

        public Task<HttpResponseMessage> PutAsync(string route, IDictionary<string, string> parameters, HttpContent content)
        {
            return _client().PutAsync(BuildUrl(route, parameters), content);
        }

        public Task<HttpResponseMessage> PostAsync(string route, IDictionary<string, string> parameters, HttpContent content)
        {
            return _client().PostAsync(BuildUrl(route, parameters), content);
        }

        public static string BuildUrl(string route, IDictionary<string, string> parameters)
        {
            // Leading slashes are removed so the route resolves under the client's base address
            // rather than the host root.
            string url = (route ?? string.Empty).TrimStart('/');
            if (parameters == null || parameters.Count == 0)
                return url;
            // Keys and values are escaped; a null value becomes empty, so {group=null} gives
            // "group=".
            string query = string.Join("&", parameters.Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            // A route that already has a query gets "&": "a?x=1" with {y=2} gives "a?x=1&y=2".
            return url + (url.Contains("?") ? "&" : "?") + query;
        }
    }
}
