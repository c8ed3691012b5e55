using System;
using System.IO;
using System.Linq;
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
            var config = ClientTests.ClientConfig(_root, "http://127.0.0.1:" + ClientTests.FreePort());
            _host = ClientTests.InDomain<ChromaAppsHostSide>(config, "Host");
            _client = ClientTests.InDomain<ChromaAppsClientSide>(config, "Client");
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
