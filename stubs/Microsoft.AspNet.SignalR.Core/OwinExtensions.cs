// Stand-in for MapSignalR of Microsoft.AspNet.SignalR.Core (not served by the registry): OWIN
// middleware that answers the requests below path with the SignalR hub protocol and passes every
// other request on to the next middleware (Web API).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Owin
{
    public static class OwinExtensions
    {
        /// <param name="path">Where clients connect, e.g. "/signalr": starts with '/', does not end with one.</param>
        public static IAppBuilder MapSignalR(this IAppBuilder builder, string path, HubConfiguration configuration)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));
            if (string.IsNullOrEmpty(path) || path[0] != '/' || path.EndsWith("/", StringComparison.Ordinal))
                throw new ArgumentException("The path must start with '/' and must not end with '/': " + path, nameof(path));

            var dispatcher = new HubDispatcher(configuration);
            object disposing;
            if (builder.Properties.TryGetValue("host.OnAppDisposing", out disposing) && disposing is CancellationToken token)
                token.Register(dispatcher.Dispose);

            Func<Func<IDictionary<string, object>, Task>, Func<IDictionary<string, object>, Task>> middleware =
                next => async env =>
                {
                    string requestPath = (string)env["owin.RequestPath"] ?? string.Empty;
                    bool matches = requestPath.StartsWith(path, StringComparison.OrdinalIgnoreCase)
                        && (requestPath.Length == path.Length || requestPath[path.Length] == '/');
                    if (!matches)
                    {
                        await next(env).ConfigureAwait(false);
                        return;
                    }

                    // Like Map: the matched part moves to the path base for the SignalR code.
                    string pathBase = (string)env["owin.RequestPathBase"] ?? string.Empty;
                    env["owin.RequestPathBase"] = pathBase + requestPath.Substring(0, path.Length);
                    env["owin.RequestPath"] = requestPath.Substring(path.Length);
                    try
                    {
                        await dispatcher.ProcessRequest(env).ConfigureAwait(false);
                    }
                    finally
                    {
                        env["owin.RequestPathBase"] = pathBase;
                        env["owin.RequestPath"] = requestPath;
                    }
                };
            return builder.Use(middleware);
        }
    }
}
