using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Ixtelin.Welbevia.Common;
using RzAPIChromaSDK;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Chroma apps page of Chroma Studio (302 ChromaAppsControl, WPF, does not run here),
    /// followed through the calls its code makes on 210's ChromaSDKClient against the host's
    /// api/ChromaSDK routes. Host and client run in app domains of their own, as in WindowTests.
    /// </summary>
    [Collection("Lighting engine")]
    public class ChromaStudioTests : IDisposable
    {
        readonly string _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ChromaStudioTests-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly ChromaAppsHostSide _host;
        readonly ChromaAppsClientSide _client;

        public ChromaStudioTests()
        {
            var config = Config(_root, "http://127.0.0.1:" + FreePort());
            _host = InDomain<ChromaAppsHostSide>(config, "Host");
            _client = InDomain<ChromaAppsClientSide>(config, "Client");
            _host.StartWithChromaSdk(_root);
        }

        public void Dispose()
        {
            _host.Stop();
            Directory.Delete(_root, true);
        }

        [Fact]
        public void TheAppsPageListsTheSdkAppsAndTurnsOneAndAllOff()
        {
            _host.ConnectApp("studio-test.exe", "Studio Test");

            // InitilizeChromaApps: GetList gives the apps with their state.
            Assert.Equal("Studio Test:on global:on", _client.State("studio-test.exe"));
            // EnableAppToggleButton_Click / DisableApp_MouseLeftButtonDown: SetAppState by Id.
            Assert.Equal("Studio Test:off global:on", _client.SetApp("studio-test.exe", false));
            // ChromaAppsToggleButton_Click: SetGlobalState.
            Assert.Equal("Studio Test:off global:off", _client.SetGlobal(false));
        }

        private static string Config(string root, string uri)
        {
            var config = Path.Combine(root, "chromastudio.config");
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

        private static T InDomain<T>(string config, string name) where T : MarshalByRefObject
        {
            var domain = AppDomain.CreateDomain("ChromaStudioTests-" + name + "-" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        private static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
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

    /// <summary>WindowTests' host, with the Chroma SDK controller served and an app the SDK reports.</summary>
    public class ChromaAppsHostSide : WindowsHostSide
    {
        public void StartWithChromaSdk(string root)
        {
            // Web API takes its controllers from the assemblies loaded in this domain.
            GC.KeepAlive(typeof(Controller.Controller.ChromaSDKLib.ChromaSDKController));
            Start(root);
        }

        public void ConnectApp(string id, string title)
        {
            ChromaSDKAPI.AppConnected(id, @"C:\Apps\" + id, title, "", "Ixtelin", "", ChromaSDKAPI.CATEGORY_APPLICATION, new[] { 1 });
        }
    }

    /// <summary>The calls ChromaAppsControl makes, through the client's ChromaSDKClient.</summary>
    public class ChromaAppsClientSide : MarshalByRefObject
    {
        public string State(string id)
        {
            var sdk = new ChromaSDKClient().GetList().Result;
            if (sdk == null)
                return "no answer";
            var app = sdk.ChromaApplications.SingleOrDefault(x => x.Id == id);
            return (app == null ? "missing" : app.Title + ":" + (app.Enabled ? "on" : "off")) + " global:" + (sdk.GlobalEnabled ? "on" : "off");
        }

        public string SetApp(string id, bool state)
        {
            return new ChromaSDKClient().SetAppState(id, state) ? State(id) : "refused";
        }

        public string SetGlobal(bool state)
        {
            new ChromaSDKClient().SetGlobalState(state).Wait();
            return State("studio-test.exe");
        }
    }
}
