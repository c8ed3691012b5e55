using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Accounts.Offline;
using Common.DeviceDetection;
using Common.Internal;
using Contract.Common;
using Controller.DeviceLib;
using Microsoft.Owin.Hosting;
using SimpleInjector;
using SimpleInjector.Packaging;
using Welbevia.Host;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The client's service clients (210 Ixtelin.Welbevia.Common) against the host started in
    /// process. The clients read App.config's "uri" and "log_filepath" once per process, so they
    /// run in an app domain of their own whose config points them at the test's host.
    /// </summary>
    public class ClientTests
    {
        [Fact]
        public void DeviceClient_ReadsTheDevicesTheHostHasConnected()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ClientTests-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var config = ClientConfig(root, "http://127.0.0.1:" + FreePort());
                var host = InDomain<HostSide>(config, "Host");
                var client = InDomain<ClientSide>(config, "Client");
                host.Start("Test Blade");
                try
                {
                    Assert.Equal("1 Test Blade", client.Devices());
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // 072's Hue model pairs through the service's Hue routes and reads the bridge back.
        [Fact]
        public void HueClient_PairsWithTheBridgeAndReadsItThroughTheServiceRoutes()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ClientTests-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var config = ClientConfig(root, "http://127.0.0.1:" + FreePort());
                var host = InDomain<HostSide>(config, "Host");
                var client = InDomain<ClientSide>(config, "Client");
                host.Start("Test Blade");
                try
                {
                    var bridge = client.HueBridgeBeforeAndAfterDiscover();

                    Assert.Equal("none", bridge.Item1);
                    Assert.Equal("Simulated Hue bridge: Entertainment area 1 (3)", bridge.Item2);
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void EndpointConfig_SendsACentralTaskToTheServicesControllerAction()
        {
            var get = new Ixtelin.Welbevia.Network.EndpointConfig("http://127.0.0.1:54235/", "dpi?")
            {
                Payload = "taskID=DPI.getByDeviceHandle_6f1c&DeviceHandle=5"
            };
            var set = new Ixtelin.Welbevia.Network.EndpointConfig("http://127.0.0.1:54235/", "dpi?")
            {
                Payload = "taskID=DPI.set_6f1c"
            };

            Assert.Equal("http://127.0.0.1:54235/api/dpi/getbydevicehandle?taskID=DPI.getByDeviceHandle_6f1c&handle=5", get.ToUri().ToString());
            Assert.Equal("http://127.0.0.1:54235/api/dpi/putbyfeature?taskID=DPI.set_6f1c", set.ToUri().ToString());
        }

        /// <summary>
        /// This test assembly's config with the appSettings the host and the client read: the
        /// service address, the SignalR route, the UI log file and the host's runtime folder.
        /// </summary>
        internal static string ClientConfig(string root, string uri)
        {
            var config = Path.Combine(root, "client.config");
            var own = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            var doc = File.Exists(own) ? XDocument.Load(own) : new XDocument(new XElement("configuration"));
            doc.Root.Elements("appSettings").Remove();
            doc.Root.AddFirst(new XElement("appSettings",
                Setting("uri", uri),
                Setting("signalr_route", "/signalr"),
                Setting("log_filepath", Path.Combine(root, "Log", "ui.log")),
                Setting("runtime_binary_path", Path.Combine(root, "Bin"))));
            doc.Save(config);
            return config;
        }

        /// <summary>
        /// The host and the client each get an app domain: the host's Web API takes its controllers
        /// from every assembly loaded in its domain, and the client's (WPF) assembly cannot be
        /// loaded under Mono.
        /// </summary>
        internal static T InDomain<T>(string config, string name) where T : MarshalByRefObject
        {
            var domain = AppDomain.CreateDomain("ClientTests-" + name + "-" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        internal static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The host, serving at App.config's uri with one connected device and the simulated Hue bridge.</summary>
    public class HostSide : MarshalByRefObject
    {
        private IDisposable _app;

        public void Start(string deviceName)
        {
            var container = BootStrapper.Instance.Container;
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceControllerPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly,
                typeof(ZentevikHueSimulator.ZentevikHueSimulatorPackage).Assembly,
                typeof(Controller.ZentevikHueLib.ZentevikHueControllerPackage).Assembly,
                typeof(Hub.ZentevikHue.ZentevikHueHubPackage).Assembly
            });
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.RegisterSingleton<System.Web.Http.Dispatcher.IHttpControllerTypeResolver>(new WindowsHostSide.LoadableControllerTypes());
            container.GetInstance<IThreadSafeList<ConnectedDevice>>().Add(new ConnectedDevice(new Device { Name = deviceName, Product_ID = 0x233, Vendor_ID = 0x1532, Handle = 1 }));
            var uri = System.Configuration.ConfigurationManager.AppSettings["uri"];
            _app = WebApp.Start<Startup>(uri);
            // Web API finds its controllers once, in the assemblies loaded at the first request; it
            // is made here, before a SignalR request makes the hub search load this test assembly's
            // references (the client's WPF assemblies, which Mono cannot load).
            using (var http = new System.Net.Http.HttpClient())
            {
                http.GetAsync(uri + "/api/Device/GetCount").Wait();
            }
        }

        public void Stop()
        {
            _app?.Dispose();
        }
    }

    /// <summary>The UI's device client, asking the host at App.config's uri.</summary>
    public class ClientSide : MarshalByRefObject
    {
        /// <summary>DeviceCount and the names GetAll gives, as "count name,name...".</summary>
        public string Devices()
        {
            int count = Ixtelin.Welbevia.Common.DeviceClient.DeviceCount();
            var names = Ixtelin.Welbevia.Common.DeviceClient.GetAll().Select(d => d.Name);
            return count + " " + string.Join(",", names);
        }

        /// <summary>
        /// The Hue model's bridge before pairing ("none"), then after Discover, as
        /// "bridge: group (lights)".
        /// </summary>
        public Tuple<string, string> HueBridgeBeforeAndAfterDiscover()
        {
            var hue = new Ixtelin.Welbevia.HueModel.ZentevikHueHttpClient();
            var before = hue.GetBridge();
            hue.Discover();
            Contract.ZentevikHue.Bridge after = null;
            for (int i = 0; i < 100 && after == null; i++)
            {
                System.Threading.Thread.Sleep(50);
                after = hue.GetBridge();
            }
            var group = after?.EntertainmentGroups.FirstOrDefault();
            return Tuple.Create(before == null ? "none" : before.Name,
                after == null ? "none" : after.Name + ": " + group?.Name + " (" + group?.LightBulbs.Count + ")");
        }
    }
}
