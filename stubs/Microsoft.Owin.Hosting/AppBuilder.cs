// Stand-in for the app builder of Microsoft.Owin.Hosting (not served by the registry): collects
// the OWIN middleware that Startup registers and chains it into one application function.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    internal sealed class AppBuilder : IAppBuilder
    {
        private readonly List<Func<AppFunc, AppFunc>> _middleware = new List<Func<AppFunc, AppFunc>>();
        private readonly CancellationTokenSource _disposing = new CancellationTokenSource();

        public AppBuilder()
        {
            Properties = new Dictionary<string, object>(StringComparer.Ordinal);
            Properties["owin.Version"] = "1.0";
            // Middleware registers its clean-up on this token; the server cancels it when stopped.
            Properties["host.OnAppDisposing"] = _disposing.Token;
        }

        public IDictionary<string, object> Properties { get; }

        internal CancellationTokenSource Disposing => _disposing;

        public IAppBuilder Use(object middleware, params object[] args)
        {
            if (middleware is Func<AppFunc, AppFunc> func)
            {
                _middleware.Add(func);
                return this;
            }
            throw new NotSupportedException("Unsupported middleware type " + (middleware?.GetType().FullName ?? "null")
                + "; use Func<Func<IDictionary<string, object>, Task>, Func<IDictionary<string, object>, Task>>.");
        }

        /// <summary>
        /// The first registered middleware sees a request first; past the last one the answer is 404.
        /// </summary>
        internal AppFunc Build()
        {
            AppFunc app = env =>
            {
                env["owin.ResponseStatusCode"] = 404;
                return Task.FromResult(0);
            };
            for (int i = _middleware.Count - 1; i >= 0; i--)
                app = _middleware[i](app);
            return app;
        }
    }
}
