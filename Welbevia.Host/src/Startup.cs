/*
 * Configures the OWIN pipeline started by WebApp.Start. SignalR hubs are mapped at the configured
 * route and created from the shared SimpleInjector container. Web API routes by controller, action
 * and optional id, resolves controllers from the same container, adds a protobuf formatter and
 * applies an authentication filter built from the container's IAccounts.
 */
using Common.BrisaRia.Accounts;
using Microsoft.AspNet.SignalR.Hubs;
using Owin;
using SimpleInjector.Integration.WebApi;
using System.Configuration;
using System.Diagnostics;
using System.Web.Http;
using WebApiContrib.Formatting;

namespace Welbevia.Host
{
    /// <summary>
    /// Makes SignalR create every hub through the container so hubs receive constructor injection;
    /// the as cast returns null if the resolved object is not an IHub.
    /// </summary>
    public class SimpleInjectorHubActivator : IHubActivator
    {
        private readonly SimpleInjector.Container _container;

        public SimpleInjectorHubActivator(SimpleInjector.Container container)
        {
            _container = container;
        }

        public IHub Create(HubDescriptor descriptor)
        {
            return _container.GetInstance(descriptor.HubType) as IHub;
        }
    }

    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            Trace.TraceInformation("****************************Web Config Start****************************");

            // SignalR is registered in the pipeline before Web API.
            ConfigureSignalR(app);
            ConfigureWebApi(app);

            Trace.TraceInformation("****************************Web Config End****************************");
        }

        private void ConfigureSignalR(IAppBuilder app)
        {
            var route = ConfigurationManager.AppSettings["signalr_route"];
            Trace.TraceInformation("Routing SignalR to {0}", route);

            var activator = new SimpleInjectorHubActivator(BootStrapper.Instance.Container);
            // Registered on GlobalHost's resolver, which the new HubConfiguration below uses by
            // default.
            Microsoft.AspNet.SignalR.GlobalHost.DependencyResolver.Register(typeof(IHubActivator), () => activator);
            app.MapSignalR(route, new Microsoft.AspNet.SignalR.HubConfiguration());

            Trace.TraceInformation("***SignalR Done***");
        }

        private void ConfigureWebApi(IAppBuilder app)
        {
            var configuration = new HttpConfiguration();

            var name = "DefaultApi";
            var template = "api/{controller}/{action}/{id}";
            Trace.TraceInformation("Routing WebApi to {0} - name {1} - template", name, template);

            // For example, api/devices/list/5 gives controller devices, action list and id 5; the
            // id may be omitted.
            configuration.Routes.MapHttpRoute(
                name: name,
                routeTemplate: template,
                defaults: new { id = RouteParameter.Optional }
            );

            configuration.DependencyResolver = new SimpleInjectorWebApiDependencyResolver(BootStrapper.Instance.Container);
            configuration.Formatters.Add(new ProtoBufFormatter());
            // One filter instance is created here and applies globally to every Web API action.
            configuration.Filters.Add(new RzAuthenticationFilter(BootStrapper.Instance.Container.GetInstance<IAccounts>()));
            app.UseWebApi(configuration);

            Trace.TraceInformation("***WebApi Done***");
        }
    }
}
