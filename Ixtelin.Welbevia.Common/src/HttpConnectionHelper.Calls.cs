using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Network;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The calls the service clients make through the helper. Every address is relative to the
    /// "uri" app setting and lands on the service's Web API route api/{controller}/{action}.
    /// Client asks for protobuf answers; CentralHttpClient and DeviceClient ask for JSON, which is
    /// what their callers parse.
    /// </summary>
    public partial class HttpConnectionHelper
    {
        private const string _jsonApplicationheader = "application/json";

        private HttpClient _jsonClient;
        private HttpConnection _connection;

        /// <summary>
        /// The JSON client the "central" calls (GetEndpointConfig / SetEndpointUrl) go through,
        /// carrying the same bearer token as Client.
        /// </summary>
        public HttpClient CentralHttpClient
        {
            get
            {
                if (_jsonClient == null)
                {
                    _jsonClient = new HttpClient();
                    _jsonClient.Timeout = new TimeSpan(0, 5, 0);
                    _jsonClient.BaseAddress = new Uri(_baseUri);
                    _jsonClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(_jsonApplicationheader));
                }
                string token = _accounts.GetIxtelinUserLoginToken();
                if (!string.Equals(_jsonClient.DefaultRequestHeaders.Authorization?.Parameter ?? string.Empty, token ?? string.Empty))
                {
                    _jsonClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                return _jsonClient;
            }
        }

        /// <summary>The JSON client for the device feature calls (same as CentralHttpClient).</summary>
        public HttpClient DeviceClient
        {
            get { return CentralHttpClient; }
        }

        /// <summary>Calls by route and named arguments (e.g. the Hue routes), over the JSON client.</summary>
        public HttpConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = new HttpConnection(() => CentralHttpClient);
                }
                return _connection;
            }
        }

        /// <summary>The service's base address from the "uri" app setting, ending in '/'.</summary>
        public string GetBaseUrl()
        {
            string baseUrl = _baseUri ?? string.Empty;
            return baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        /// <summary>A request to an endpoint such as "dpi?"; the caller fills in its Payload.</summary>
        public EndpointConfig GetEndpointConfig(string baseUrl, string endpoint)
        {
            return new EndpointConfig(baseUrl, endpoint);
        }

        /// <summary>
        /// The address of the request: api/{endpoint}/{task}?{payload}, e.g. a "dpi?" request with
        /// task DPI.getByDeviceHandle and DeviceHandle=5 goes to api/dpi/getbydevicehandle?handle=5.
        /// </summary>
        public Uri SetEndpointUrl(EndpointConfig config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            return config.ToUri();
        }

        /// <summary>The object as a JSON request body.</summary>
        public HttpContent JSON_EncodedContent(object item)
        {
            return new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, _jsonApplicationheader);
        }

        /// <summary>
        /// GET on a relative address such as "api/Battery/getbydevicehandle?handle=5". Returns
        /// null, after logging, when the request cannot be made.
        /// </summary>
        public async Task<HttpResponseMessage> SendHttpGetMessage(string url)
        {
            try
            {
                return await Client.GetAsync(url).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper.SendHttpGetMessage " + url, e.Message);
                return null;
            }
        }

        /// <summary>PUT of a JSON body; null, after logging, when the request cannot be made.</summary>
        public async Task<HttpResponseMessage> SendHttpPutMessage(string url, string jsonContent)
        {
            try
            {
                var content = new StringContent(jsonContent ?? string.Empty, Encoding.UTF8, _jsonApplicationheader);
                return await Client.PutAsync(url, content).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                RzLogger.WriteLine("HttpConnectionHelper.SendHttpPutMessage " + url, e.Message);
                return null;
            }
        }

        /// <summary>GET on api/{path}, answered in JSON, e.g. "LightingEffects/getactive".</summary>
        public Task<HttpResponseMessage> GetCallAsync(string path)
        {
            return CentralHttpClient.GetAsync(ApiPath(path));
        }

        /// <summary>
        /// POST on api/{path} with a JSON body (an object already serialized, or "name=value"
        /// arguments, which go to the query string instead).
        /// </summary>
        public Task<HttpResponseMessage> PostCallAsync(string path, string content)
        {
            string url = ApiPath(path);
            string body = content ?? string.Empty;
            string trimmed = body.TrimStart();
            if (trimmed.Length > 0 && !trimmed.StartsWith("{") && !trimmed.StartsWith("[") && !trimmed.StartsWith("\"") && body.Contains("="))
            {
                url += (url.Contains("?") ? "&" : "?") + body;
                body = string.Empty;
            }
            return CentralHttpClient.PostAsync(url, new StringContent(body, Encoding.UTF8, _jsonApplicationheader));
        }

        private static string ApiPath(string path)
        {
            string p = (path ?? string.Empty).TrimStart('/');
            return p.StartsWith("api/", StringComparison.OrdinalIgnoreCase) ? p : "api/" + p;
        }
    }
}
