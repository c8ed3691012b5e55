// Stand-in for Microsoft.Owin.Hosting.WebApp (Microsoft.Owin.Hosting, not served by the registry):
// creates the startup class, lets its Configuration(IAppBuilder) build the OWIN pipeline and
// serves that pipeline on System.Net.HttpListener at the given url.
using System;
using System.Reflection;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>
        /// Starts serving TStartup's pipeline at url (e.g. "http://127.0.0.1:9000"). Disposing the
        /// result stops the server; until then it keeps running even if the result is dropped.
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));

            var builder = new AppBuilder();
            builder.Properties["host.Addresses"] = url;

            object startup = Activator.CreateInstance(typeof(TStartup));
            MethodInfo configuration = typeof(TStartup).GetMethod("Configuration",
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static,
                null, new[] { typeof(IAppBuilder) }, null);
            if (configuration == null)
                throw new MissingMethodException(typeof(TStartup).FullName, "Configuration(IAppBuilder)");

            try
            {
                configuration.Invoke(configuration.IsStatic ? null : startup, new object[] { builder });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }

            var server = new ListenerServer(url, builder.Build(), builder.Disposing);
            try
            {
                server.Start();
            }
            catch (Exception)
            {
                // E.g. the port is taken: the middleware is released and the error goes to the caller.
                server.Dispose();
                throw;
            }
            return server;
        }
    }
}
