// Stand-in for the Owin package's IAppBuilder (assembly Owin, not served by the registry): the
// builder that a Startup class's Configuration(IAppBuilder) receives. Middleware follows the OWIN
// convention, Func<AppFunc, AppFunc> with AppFunc = Func<IDictionary<string, object>, Task>, so
// the host (Microsoft.Owin.Hosting stand-in) and the extensions that register middleware
// (MapSignalR, UseWebApi) need nothing else in common.
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>
        /// Values shared between the host and the middleware, e.g. "host.Addresses".
        /// </summary>
        IDictionary<string, object> Properties { get; }

        /// <summary>
        /// Adds a middleware to the end of the pipeline. Supported: a
        /// Func&lt;Func&lt;IDictionary&lt;string, object&gt;, Task&gt;, Func&lt;IDictionary&lt;string, object&gt;, Task&gt;&gt;.
        /// </summary>
        IAppBuilder Use(object middleware, params object[] args);
    }
}
