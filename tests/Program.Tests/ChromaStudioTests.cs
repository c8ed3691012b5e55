using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Contract.Common;
using Contract.LightingEffectsLib;
using DeviceSimulator;
using Ixtelin.Welbevia.Common;
using RzAPIChromaSDK;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Chroma Studio's pages (WPF, do not run here), followed through the calls their code makes on
    /// 210's clients against the host: the Chroma apps page (302 ChromaAppsControl) on the
    /// api/ChromaSDK routes, and the studio's setting, light pac saves and preview (356
    /// ChromaStudioVM, 296 MainControl) through LightingEffectsClient. Host and client run in app
    /// domains of their own, as in WindowTests.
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

        [Fact]
        public void TheStudioSettingReadsOffIsSwitchedOnAndReadsOn()
        {
            Assert.Equal("False True", _client.SwitchStudioOn());
        }

        [Fact]
        public void APacTheStudioSavesIsListedActiveAndBackOnTheDeviceAfterAPreview()
        {
            Assert.Equal("listed, active: Sunset", _client.SavePac("Sunset", "advanced", 0xFF, 0, 0));
            Assert.Equal("FF0000", _client.MouseColours());

            // SaveLightingModel(isPreview: true): the pac goes to the device in "preview" mode, unsaved.
            Assert.Equal("not listed, active: Sunset", _client.SavePac("Preview", "preview", 0, 0, 0xFF));
            Assert.Equal("0000FF", _client.MouseColours());

            // 296 MainControl_Loaded stops the preview: the active pac is on the device again.
            _client.StopPreview();
            Assert.Equal("FF0000", _client.MouseColours());
        }
    }

    /// <summary>WindowTests' host, with the Chroma SDK controller served and an app the SDK reports.</summary>
    public class ChromaAppsHostSide : WindowsHostSide
    {
        public void StartWithChromaSdk(string root)
        {
            // Web API takes its controllers from the assemblies loaded in this domain.
            GC.KeepAlive(typeof(Controller.Controller.ChromaSDKLib.ChromaSDKController));
            GC.KeepAlive(typeof(Controller.GlobalAppSettingsLib.GlobalAppSettingsController));
            Start(root);
        }

        public void ConnectApp(string id, string title)
        {
            ChromaSDKAPI.AppConnected(id, @"C:\Apps\" + id, title, "", "Ixtelin", "", ChromaSDKAPI.CATEGORY_APPLICATION, new[] { 1 });
        }
    }

    /// <summary>The calls ChromaAppsControl and the studio make, through the client's ChromaSDKClient and LightingEffectsClient.</summary>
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

        /// <summary>The studio's setting, then again after switching it on: "before after".</summary>
        public string SwitchStudioOn()
        {
            var lighting = new LightingEffectsClient();
            bool before = lighting.GetChromaStudioSetting().Result;
            lighting.SetEnableChromaStudio(true).Wait();
            return before + " " + lighting.GetChromaStudioSetting().Result;
        }

        /// <summary>
        /// ChromaStudioVM.SaveLightingModel with a static pac on the mouse: the studio switched on
        /// when off, the pac sent with SetAsync and looked up by name in LoadLightPacs.
        /// </summary>
        public string SavePac(string name, string mode, byte red, byte green, byte blue)
        {
            var lighting = new LightingEffectsClient();
            if (!lighting.GetChromaStudioSetting().Result)
                lighting.SetEnableChromaStudio(true).Wait();
            var pac = new LightingEffects { Mode = mode, Name = name, Effect = "static", Devices = { SimulatedDevice.Mouse.ToDevice() } };
            pac.Colors.Add(new RzColor { Red = red, Green = green, Blue = blue });
            lighting.SetAsync(pac).Wait();
            bool listed = lighting.LoadLightPacs().Result?.Any(x => x.Name == name) == true;
            return (listed ? "listed" : "not listed") + ", active: " + lighting.GetActiveLightPac().Result?.Name;
        }

        public void StopPreview()
        {
            new LightingEffectsClient().SetPreviewForActivePac().Wait();
        }

        /// <summary>The mouse's distinct colours (RRGGBB) in the frame the service's getframe gives.</summary>
        public string MouseColours()
        {
            var http = new HttpConnectionHelper();
            var pixels = HttpConnectionHelper.RunSync(() => http.SendAsync<List<FramePixel>>(HttpMethod.Put, "api/LightingEffects/getframe", SimulatedDevice.Mouse.ToDevice()));
            return pixels == null ? "no frame" : string.Join(",", pixels.Select(x => x.Color.Red.ToString("X2") + x.Color.Green.ToString("X2") + x.Color.Blue.ToString("X2")).Distinct());
        }
    }
}
