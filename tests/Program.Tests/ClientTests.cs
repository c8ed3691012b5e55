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
            int port = FreePort();
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ClientTests-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var probe = ClientProbe.InDomain(root, "http://127.0.0.1:" + port);

                var seen = probe.DevicesThroughDeviceClient();

                Assert.Equal("1 Test Blade", seen);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// Runs in an app domain whose appSettings give the client the host's address (uri,
    /// signalr_route) and a log file, and the host a runtime folder.
    /// </summary>
    public class ClientProbe : MarshalByRefObject
    {
        private string _uri;

        public static ClientProbe InDomain(string root, string uri)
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

            var domain = AppDomain.CreateDomain("ClientTests-" + Path.GetFileName(root), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            var probe = (ClientProbe)domain.CreateInstanceAndUnwrap(typeof(ClientProbe).Assembly.FullName, typeof(ClientProbe).FullName);
            probe.SetUri(uri);
            return probe;
        }

        public void SetUri(string uri)
        {
            _uri = uri;
        }

        /// <summary>
        /// The host with one connected device; the client's DeviceCount and GetAll, as
        /// "count name,name...".
        /// </summary>
        public string DevicesThroughDeviceClient()
        {
            var container = BootStrapper.Instance.Container;
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceControllerPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly
            });
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.GetInstance<IThreadSafeList<ConnectedDevice>>().Add(new ConnectedDevice(new Device { Name = "Test Blade", Product_ID = 0x233, Vendor_ID = 0x1532, Handle = 1 }));

            using (WebApp.Start<Startup>(_uri))
            {
                int count = Ixtelin.Welbevia.Common.DeviceClient.DeviceCount();
                var names = Ixtelin.Welbevia.Common.DeviceClient.GetAll().Select(d => d.Name);
                return count + " " + string.Join(",", names);
            }
        }

        private static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
        }
    }
}
