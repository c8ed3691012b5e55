// Stand-in for System.Web.Http.Owin.HttpMessageHandlerAdapter (Microsoft.AspNet.WebApi.Owin, not
// served by the registry): turns the OWIN environment into an HttpRequestMessage, sends it through
// an HttpMessageInvoker over Web API's HttpServer and writes the HttpResponseMessage back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;

namespace Microsoft.Owin.Hosting
{
    internal sealed class HttpMessageHandlerAdapter : IDisposable
    {
        private readonly HttpMessageInvoker _invoker;
        private readonly HttpConfiguration _configuration;

        public HttpMessageHandlerAdapter(HttpServer server, HttpConfiguration configuration)
        {
            _invoker = new HttpMessageInvoker(server, disposeHandler: true);
            _configuration = configuration;
        }

        /// <summary>
        /// Exceptions from Web API or from writing the response reach the caller unchanged, and a
        /// 404 is always the final answer here; the Web API adapter passes exceptions to its
        /// exception logger and handler, and hands a request that no route matched on to the next
        /// middleware.
        /// </summary>
        public async Task Invoke(IDictionary<string, object> env)
        {
            CancellationToken cancelled = env.TryGetValue("owin.CallCancelled", out object token) && token is CancellationToken t ? t : CancellationToken.None;

            using (HttpRequestMessage request = CreateRequest(env))
            using (HttpResponseMessage response = await _invoker.SendAsync(request, cancelled).ConfigureAwait(false))
            {
                await SendResponse(env, request, response).ConfigureAwait(false);
            }
        }

        private HttpRequestMessage CreateRequest(IDictionary<string, object> env)
        {
            var headers = (IDictionary<string, string[]>)env["owin.RequestHeaders"];
            string scheme = (string)env["owin.RequestScheme"];
            string pathBase = (string)env["owin.RequestPathBase"] ?? string.Empty;
            string path = (string)env["owin.RequestPath"] ?? "/";
            string query = (string)env["owin.RequestQueryString"];

            string host;
            if (headers.TryGetValue("Host", out string[] hostValues) && hostValues.Length > 0)
                host = hostValues[0];
            else
                host = (string)env["server.LocalIpAddress"] + ":" + (string)env["server.LocalPort"];

            var builder = new UriBuilder(scheme + "://" + host) { Path = pathBase + path };
            var uri = new Uri(builder.Uri.GetLeftPart(UriPartial.Path) + (string.IsNullOrEmpty(query) ? string.Empty : "?" + query));

            var request = new HttpRequestMessage(new HttpMethod((string)env["owin.RequestMethod"]), uri);
            request.Content = new StreamContent((Stream)env["owin.RequestBody"] ?? Stream.Null);
            foreach (var header in headers)
            {
                if (string.Equals(header.Key, "Host", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            bool isLocal = env.TryGetValue("server.IsLocal", out object local) && local is bool b && b;
            request.Properties["MS_OwinEnvironment"] = env;
            request.Properties["MS_IsLocal"] = new Lazy<bool>(() => isLocal);
            request.SetRequestContext(new OwinRequestContext(request, _configuration, isLocal,
                pathBase.Length == 0 ? "/" : pathBase,
                env.TryGetValue("server.User", out object user) ? user as IPrincipal : null));
            return request;
        }

        private static async Task SendResponse(IDictionary<string, object> env, HttpRequestMessage request, HttpResponseMessage response)
        {
            env["owin.ResponseStatusCode"] = (int)response.StatusCode;
            env["owin.ResponseReasonPhrase"] = response.ReasonPhrase;
            var headers = (IDictionary<string, string[]>)env["owin.ResponseHeaders"];
            foreach (var header in response.Headers)
            {
                if (string.Equals(header.Key, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                    continue;
                headers[header.Key] = header.Value.ToArray();
            }

            HttpContent content = response.Content;
            if (content == null)
            {
                headers["Content-Length"] = new[] { "0" };
                return;
            }

            // Buffered so the length is known and a serialization error still becomes a 500
            // instead of a cut answer.
            await content.LoadIntoBufferAsync().ConfigureAwait(false);
            foreach (var header in content.Headers)
                headers[header.Key] = header.Value.ToArray();
            long? length = content.Headers.ContentLength;
            headers["Content-Length"] = new[] { (length ?? 0).ToString() };

            if (string.Equals(request.Method.Method, "HEAD", StringComparison.OrdinalIgnoreCase))
                return;
            var body = (Stream)env["owin.ResponseBody"];
            await content.CopyToAsync(body).ConfigureAwait(false);
        }

        public void Dispose()
        {
            _invoker.Dispose();
        }

        /// <summary>
        /// The request context Web API sees: local or not, the virtual root below the host's path
        /// base, and error detail by the configuration's policy.
        /// </summary>
        private sealed class OwinRequestContext : HttpRequestContext
        {
            public OwinRequestContext(HttpRequestMessage request, HttpConfiguration configuration, bool isLocal, string virtualPathRoot, IPrincipal principal)
            {
                Configuration = configuration;
                IsLocal = isLocal;
                VirtualPathRoot = virtualPathRoot;
                Principal = principal;
                Url = new UrlHelper(request);
            }

            public override bool IncludeErrorDetail
            {
                get
                {
                    switch (Configuration?.IncludeErrorDetailPolicy ?? IncludeErrorDetailPolicy.Default)
                    {
                        case IncludeErrorDetailPolicy.Always:
                            return true;
                        case IncludeErrorDetailPolicy.Never:
                            return false;
                        default:
                            return IsLocal;
                    }
                }
                // Assignments are ignored in this stub, so the value always follows the configured
                // policy; the request context of Web API's OWIN host keeps a value once it has
                // been set.
                set { }
            }
        }
    }
}
