using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.DisplaySettingHandlerLib;
using Common.GlobalAppSettingsLib;
using Common.Host;
using Common.Internal;
using Common.LightingLib;
using Common.MappingsLib;
using Common.Storage;
using Contract.Central;
using Contract.Common;
using Contract.GameManager;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;
using DeviceSimulator;
using Ixtelin.Welbevia.Common;
using Microsoft.Owin.Hosting;
using SimpleInjector;
using SimpleInjector.Packaging;
using Welbevia.Host;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The jobs of the client's small windows, followed through the calls their code makes (the
    /// windows themselves are WPF and do not run here): the light pack export (266) and import
    /// (234) windows, and the game linking of the profiles page (325) with its select-game window
    /// (092). The host runs in process in an app domain of its own, the client in another, as in
    /// ClientTests.
    /// </summary>
    [Collection("Lighting engine")]
    public class WindowTests : IDisposable
    {
        readonly string _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "WindowTests-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly WindowsHostSide _host;
        readonly WindowsClientSide _client;

        public WindowTests()
        {
            var config = ClientTests.ClientConfig(_root, "http://127.0.0.1:" + ClientTests.FreePort());
            _host = ClientTests.InDomain<WindowsHostSide>(config, "Host");
            _client = ClientTests.InDomain<WindowsClientSide>(config, "Client");
            _host.Start(_root);
        }

        public void Dispose()
        {
            _host.Stop();
            Directory.Delete(_root, true);
        }

        [Fact]
        public void LightPacksExportedByTheExportWindowAreListedAndImportedByTheImportWindow()
        {
            Assert.True(_host.SaveLightPac("Sunset"));
            Assert.True(_host.SaveLightPac("Ocean"));
            var file = Path.Combine(_root, "packs.ChromaEffects");

            // 266: the packs it lists, and the ticked one written to the chosen file.
            Assert.Equal("Ocean,Sunset", _client.LightPacNames());
            Assert.True(_client.Export(new[] { "Sunset" }, file));
            // 234: the file's packs are listed, and the ticked ones imported as new packs.
            Assert.Equal("Sunset", _client.ListFile(file));
            Assert.True(_client.ImportAll());

            Assert.Equal("Ocean,Sunset,Sunset (1)", _client.LightPacNames());
            // The windows offer only *.ChromaEffects files; the service refuses any other name.
            Assert.False(_client.Export(new[] { "Ocean" }, Path.Combine(_root, "packs.zip")));
        }

        [Fact]
        public void AGameAddedAndLinkedToAProfileIsListedForItUntilUnlinked()
        {
            var exe = Path.Combine(_root, "games", "Racer.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            File.WriteAllBytes(exe, new byte[] { 0x4D, 0x5A });

            // 092 in add mode puts the program on the user's list; in the default mode it links a
            // game of the list to the page's profile, and the page (325) lists the profile's games.
            Assert.Equal("Racer linked: Racer", _client.AddAndLink(exe, Guid.NewGuid()));
            // Removing the tile (325 delBtn_Click) unlinks it.
            Assert.Equal("linked: ", _client.Unlink(exe));
        }
    }

    /// <summary>
    /// The host with the lighting and game parts, signed in, serving at App.config's uri.
    /// </summary>
    public class WindowsHostSide : MarshalByRefObject
    {
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // As in the lighting tests: 307's MappingsChecker stands on the macro and keymap parts,
        // which these jobs do not use.
        class NoMappingsCheck : IMappingsChecker
        {
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { }
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        // The display setting is answered by the client UI over the application events hub; here
        // it answers at once.
        class DisplaySettingUi : IGetDisplaySettingImpl
        {
            readonly IDisplaySettingInfo _info;
            public DisplaySettingUi(IDisplaySettingInfo info) { _info = info; }
            public void GetDisplaySetting() { _info.setting = 2; _info.HasCompleted = true; }
        }

        // Under Mono a new app domain that loads this test assembly also lists the assemblies it
        // references that any other domain has loaded, the client's (WPF) ones among them; Web API's
        // own controller search stops at the first of their types that cannot load here. The
        // host's Web API takes this resolver from its container and skips such types.
        internal class LoadableControllerTypes : System.Web.Http.Dispatcher.DefaultHttpControllerTypeResolver
        {
            public LoadableControllerTypes() : base(IsController) { }

            static bool IsController(Type t)
            {
                try
                {
                    return t != null && t.IsClass && t.IsVisible && !t.IsAbstract
                        && typeof(System.Web.Http.Controllers.IHttpController).IsAssignableFrom(t)
                        && t.Name.EndsWith("Controller", StringComparison.OrdinalIgnoreCase);
                }
                catch (TypeLoadException)
                {
                    return false;
                }
            }
        }

        private IDisposable _app;
        private Container _container;

        public void Start(string root)
        {
            // The game scanner stand-in keeps its lists under this folder.
            Environment.SetEnvironmentVariable("GAMESCANNER_DATA", Path.Combine(root, "scanner"));
            Environment.SetEnvironmentVariable("GAMESCANNER_FOLDER", Path.Combine(root, "games"));

            var container = BootStrapper.Instance.Container;
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceCallbacksPackage).Assembly,
                typeof(Common.Configurator.ConfiguratorPackage).Assembly,
                typeof(Hub.DeviceEvents.DeviceEventsHubPackage).Assembly,
                typeof(Configurator.NoDevice.NoDevicePackage).Assembly,
                typeof(DeviceSimulatorPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly,
                typeof(StoragePackage).Assembly,
                typeof(Common.Storage.Basic.BasicStoragePackage).Assembly,
                typeof(GlobalAppSettingsManagerPackage).Assembly,
                typeof(LightingPackage).Assembly,
                typeof(Resolver.Storage.Lighting.LightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.BasicLighting.BasicLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LogoLighting.LogoLightingDataResolverPackage).Assembly,
                typeof(Common.LightPacSwitchHandlerLib.LightPacEventHandlerPackage).Assembly,
                typeof(Common.ProfileEventHandlerLib.ProfileEventHandlerPackage).Assembly,
                typeof(Common.Feature.ModeLib.FeatureModeEventsPackage).Assembly,
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.LinkedGameLib.LinkedGamesResolverPackage).Assembly,
                typeof(Resolver.Storage.GamingModeLib.GamingModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.UISettingsLib.UISettingsDataResolverPackage).Assembly,
                typeof(Common.GameManager.GameManagerPackage).Assembly,
                typeof(Controller.LightingEffectsLib.LightingEffectsControllerPackage).Assembly,
                typeof(Hub.LightingEffects.LightingEffectsHubPackage).Assembly,
                typeof(Common.ApplicationLauncherLib.ApplicationLauncherPackage).Assembly,
                typeof(Common.TextBlockHandlerLib.TextBlockHandlerPackage).Assembly,
                typeof(Common.SwitchKeymapHandlerLib.SwitchKeymapHandlerPackage).Assembly,
                typeof(Common.InterDeviceHandlerLib.InterDeviceHandlerPackage).Assembly,
                typeof(Common.PowerSettingsHandlerLib.PowerSettingsHandlerPackage).Assembly,
                typeof(Common.DisplaySettingHandlerLib.DisplaySettingHandlerPackage).Assembly,
                typeof(Hub.ApplicationEvents.ApplicationEventsHubPackage).Assembly,
                typeof(Common.ChromaSDKLib.ChromaSDKPackage).Assembly,
                typeof(Common.ChromaSDKWrapperLib.ChromaSDKWrapperPackage).Assembly,
                typeof(Resolver.CLightingPackage).Assembly,
                typeof(ChromaEngine.LightingEnginePackage).Assembly,
                typeof(Common.ForegroundWindowHandlerLib.ForegroundWindowHandlerPackage).Assembly,
                typeof(Common.OnScreenDisplayLib.OnScreenDisplayPackage).Assembly,
                typeof(Resolver.Storage.LedPowerSettingsLib.LedPowerSettingsDataResolverPackage).Assembly,
                typeof(Resolver.Storage.PowerManagementLib.PowerManagementResolverPackage).Assembly,
                typeof(Resolver.Storage.System.FunctionSwitchLib.FunctionSwitchDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.PerformanceModeLib.PerformanceModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.SnipeModeLib.SnipeModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.MappingsLib.MappingsDataResolverPackage).Assembly,
                typeof(Resolver.Storage.DefaultMappingsLib.DefaultMappingsPackage).Assembly,
                typeof(Common.MacroLib.MacroManagerPackage).Assembly,
                typeof(Resolver.Storage.MacroLib.MacroResolverPackage).Assembly,
                typeof(Common.BigData.BigDataPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            container.Register<IMappingsChecker, NoMappingsCheck>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            container.Register<IGetDisplaySettingImpl, DisplaySettingUi>(Lifestyle.Singleton);
            container.RegisterSingleton<System.Web.Http.Dispatcher.IHttpControllerTypeResolver>(new LoadableControllerTypes());
            _container = container;
            // As the host does at start: every registered service is created before the devices
            // are detected and the user signs in.
            container.Verify(VerificationOption.VerifyOnly);
            container.GetInstance<IDeviceDetection>();

            // The offline account signs in without announcing the settings loads; they are
            // announced here as the account service does.
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            foreach (var loading in new[] { nameof(IAccounts.OnPreLoadUserSettings), nameof(IAccounts.OnCompletedPreLoadUserSettings) })
            {
                var field = accounts.GetType().GetField(loading, BindingFlags.Instance | BindingFlags.NonPublic);
                (field?.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            }
            container.GetInstance<IGlobalAppSettings>().SetEnableChromaStudio(false);

            // Web API takes its controllers from the assemblies loaded in this domain.
            GC.KeepAlive(typeof(Controller.GameManagerLib.GameManagerController));
            _app = WebApp.Start<Startup>(System.Configuration.ConfigurationManager.AppSettings["uri"]);
        }

        public bool SaveLightPac(string name)
        {
            return Packs().SaveLightPac(new LightingEffects { Mode = "advanced", Name = name });
        }

        public void Stop()
        {
            _app?.Dispose();
            Packs()?.DeleteAllLightPacs();
            Environment.SetEnvironmentVariable("GAMESCANNER_DATA", null);
            Environment.SetEnvironmentVariable("GAMESCANNER_FOLDER", null);
        }

        private IDataLightingResolver Packs()
        {
            return _container?.GetInstance<IEnumerable<IDataLightingResolver>>().Single(x => x.Id == 0);
        }
    }

    /// <summary>
    /// The calls the windows' code makes, through the client's own service clients. It holds no
    /// field of a client (WPF) type: the host's Web API looks through this assembly's types in its
    /// own domain, where those types cannot load.
    /// </summary>
    public class WindowsClientSide : MarshalByRefObject
    {
        private List<Guid> _inFile = new List<Guid>();
        private Profile _profile;

        /// <summary>The light packs' names in name order, as 266 lists them.</summary>
        public string LightPacNames()
        {
            var packs = new LightingEffectsClient().LoadLightPacsSync();
            return packs == null ? "no answer" : string.Join(",", packs.Select(x => x.Name).OrderBy(x => x));
        }

        /// <summary>266 ExportButton_Click with the named packs ticked.</summary>
        public bool Export(string[] names, string file)
        {
            var lighting = new LightingEffectsClient();
            var ticked = lighting.LoadLightPacsSync().Where(x => names.Contains(x.Name)).Select(x => x.Guid).ToList();
            return lighting.ExportMultipleLightPac(ticked, file);
        }

        /// <summary>234 BrowseButton_Click: the file's packs, every one ticked.</summary>
        public string ListFile(string file)
        {
            var packs = new LightingEffectsClient().GetAllLightingPac(file);
            _inFile = packs.Select(x => x.Guid).ToList();
            return string.Join(",", packs.Select(x => x.Name));
        }

        /// <summary>234 ImportBtn_Click with every listed pack ticked.</summary>
        public bool ImportAll()
        {
            return new LightingEffectsClient().ImportMultipleLightPac(_inFile);
        }

        /// <summary>
        /// 092's add mode (the program onto the user's list), then its default mode (link the game
        /// to the profile) and 325's reload of the profile's games; gives "name linked: names".
        /// </summary>
        public string AddAndLink(string exe, Guid profileId)
        {
            var allGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            var games = new GameManagerClient(new ThreadSafeObservableCollection<GameSignatureInfo>(), allGames, null);
            if (!games.AddGameToUserList(exe))
                return "not added";
            games.GetAllGames();
            var game = allGames.Single(x => x.LaunchExe == exe);
            _profile = new Profile { ProfileId = profileId, Name = "racing", Device = SimulatedDevice.Mouse.ToDevice() };
            if (!games.LinkGameToProfile(game.EntryGUID, _profile))
                return "not linked";
            return game.DisplayName + " " + Linked();
        }

        /// <summary>325 delBtn_Click for the game of that program; gives "linked: names".</summary>
        public string Unlink(string exe)
        {
            var game = new GameManagerClient().GetAllGames().Single(x => x.LaunchExe == exe);
            if (!new GameManagerClient().UnlinkGameToProfile(game.EntryGUID, _profile))
                return "not unlinked";
            return Linked();
        }

        /// <summary>325 LoadGamesDataFromBackend: the profile's games, read back from the list the client fills.</summary>
        private string Linked()
        {
            var linkedGames = new ThreadSafeObservableCollection<GameSignatureInfo>();
            new GameManagerClient(linkedGames, new ThreadSafeObservableCollection<GameSignatureInfo>(), null).GetLinkedGamestoProfile(_profile.ProfileId);
            return "linked: " + string.Join(",", linkedGames.Select(x => x.DisplayName));
        }
    }
}
