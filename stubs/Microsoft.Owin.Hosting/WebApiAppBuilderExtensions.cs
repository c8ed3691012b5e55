// Stand-in for UseWebApi from Microsoft.AspNet.WebApi.Owin (System.Web.Http.Owin, not served by
// the registry): OWIN middleware that hands every request to Web API's own HttpServer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        /// <summary>
        /// Adds Web API with this configuration to the pipeline. It answers every request that
        /// reaches it, so middleware with its own paths (MapSignalR) is registered before it.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            var adapter = new Microsoft.Owin.Hosting.HttpMessageHandlerAdapter(new HttpServer(configuration), configuration);

            object disposing;
            if (builder.Properties.TryGetValue("host.OnAppDisposing", out disposing) && disposing is CancellationToken token)
                token.Register(adapter.Dispose);

            Func<Func<IDictionary<string, object>, Task>, Func<IDictionary<string, object>, Task>> middleware =
                next => env => adapter.Invoke(env);
            return builder.Use(middleware);
        }
    }
}
