using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Results;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.Configurator;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.Storage;
using Contract.Central;
using Contract.Common;
using Contract.DPILib;
using Contract.DPIStagesLib;
using Contract.KeymappingsLib;
using Contract.MappingsLib;
using Contract.OnBoardMemLib;
using Contract.PowerManagementLib;
using Contract.PowerSwitchLib;
using Contract.SensorCalibrationLib;
using Controller.DPILib;
using Controller.DPIStagesLib;
using Controller.KeymappingsLib;
using Controller.OnBoardMemLib;
using Controller.PowerManagementLib;
using Controller.SensorCalibrationLib;
using DeviceSimulator;
using Hub.DeviceEvents;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Infrastructure;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // The simulated mouse's first start, and the jobs whose commands cast its feature
    // implementation to a richer resolver: keymaps (293), on-board memory (061), power state (175)
    // and, with 247's Zentevik resolver loaded as on the host, calibration surfaces (038). Storage
    // and the account folder are process-wide, so these run in the lighting tests' collection, one
    // after another.
    [Collection("Lighting engine")]
    public class DeviceSimulatorJobTests : IDisposable
    {
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // As in the lighting tests: 307's MappingsChecker stands on parts these jobs do not use.
        class MappingsCheckerSpy : IMappingsChecker
        {
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { }
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        readonly Container _container;
        readonly string _saved;

        // These jobs' packages on the parts they stand on, joined as the host joins them; the
        // mouse's saved settings start empty, as on a fresh start, so its profile, its calibration
        // (247) and its power management (146) start from what the device ships.
        public DeviceSimulatorJobTests()
        {
            var container = new Container();
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(Common.DeviceCallbacks.DeviceCallbacksPackage).Assembly,
                typeof(Common.Configurator.ConfiguratorPackage).Assembly,
                typeof(Hub.DeviceEvents.DeviceEventsHubPackage).Assembly,
                typeof(Configurator.NoDevice.NoDevicePackage).Assembly,
                typeof(DeviceSimulatorPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly,
                typeof(StoragePackage).Assembly,
                typeof(Common.Storage.Basic.BasicStoragePackage).Assembly,
                typeof(Common.GlobalAppSettingsLib.GlobalAppSettingsManagerPackage).Assembly,
                typeof(Common.LightingLib.LightingPackage).Assembly,
                typeof(Resolver.Storage.Lighting.LightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.BasicLighting.BasicLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LogoLighting.LogoLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.LinkedGameLib.LinkedGamesResolverPackage).Assembly,
                typeof(Resolver.Storage.UISettingsLib.UISettingsDataResolverPackage).Assembly,
                typeof(Hub.ApplicationEvents.ApplicationEventsHubPackage).Assembly,
                typeof(Common.PowerSettingsHandlerLib.PowerSettingsHandlerPackage).Assembly,
                typeof(Common.DisplaySettingHandlerLib.DisplaySettingHandlerPackage).Assembly,
                typeof(Common.OnScreenDisplayLib.OnScreenDisplayPackage).Assembly,
                typeof(Common.InterDeviceHandlerLib.InterDeviceHandlerPackage).Assembly,
                typeof(Common.GameManager.GameManagerPackage).Assembly,
                typeof(Resolver.Storage.GamingModeLib.GamingModeDataResolverPackage).Assembly,
                typeof(Common.ChromaSDKLib.ChromaSDKPackage).Assembly,
                typeof(Common.ChromaSDKWrapperLib.ChromaSDKWrapperPackage).Assembly,
                typeof(Resolver.CLightingPackage).Assembly,
                typeof(ChromaEngine.LightingEnginePackage).Assembly,
                typeof(Common.ForegroundWindowHandlerLib.ForegroundWindowHandlerPackage).Assembly,
                typeof(Common.MacroLib.MacroManagerPackage).Assembly,
                typeof(Resolver.Storage.MacroLib.MacroResolverPackage).Assembly,
                typeof(Common.BigData.BigDataPackage).Assembly,
                typeof(Resolver.Storage.SensorCalibration_ZentevikLib.SensorCalibrationResolverPackage_Zentevik).Assembly,
                typeof(SensorCalibrationControllerPackage).Assembly,
                typeof(KeymappingsControllerPackage).Assembly,
                typeof(OnBoardMemControllerPackage).Assembly,
                typeof(PowerManagementControllerPackage).Assembly,
                typeof(Resolver.Storage.PowerManagementLib.PowerManagementResolverPackage).Assembly,
                typeof(Resolver.Storage.DPILib.DPIDataResolverPackage).Assembly,
                typeof(DPIControllerPackage).Assembly,
                typeof(Resolver.Storage.DPIStagesLib.DPIStagesDataResolverPackage).Assembly,
                typeof(DPIStagesControllerPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            _container = container;

            // The host builds its singletons at start; looking the mouse up builds its configurator
            // and 247's resolver before the devices are detected and the user signs in.
            container.GetInstance<IConfiguratorManager>().FindDevice(SimulatedDevice.Mouse.Handle);
            container.GetInstance<IDeviceDetection>();
            _saved = Path.Combine(((OfflineAccounts)container.GetInstance<IAccounts>()).SettingsRoot,
                container.GetInstance<Utility>().GetDeviceStoragePath(Mouse));
            ForgetSavedSettings();
            SignIn();
        }

        public void Dispose() => ForgetSavedSettings();

        void ForgetSavedSettings()
        {
            if (Directory.Exists(_saved))
                Directory.Delete(_saved, true);
        }

        // The account service signs in and then loads the user's settings; the offline stand-in
        // signs in without announcing the load, so the test announces it as the service does.
        void SignIn()
        {
            var accounts = _container.GetInstance<IAccounts>();
            accounts.TryLogin();
            var loading = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loading.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            // After the sign-in the service (347) refreshes the mouse's settings, which gives it its
            // default profile.
            _container.GetInstance<IConfiguratorManager>().ExecuteCommand(new RefreshSettingsCommand(_container.GetInstance<ITextLogger>(), Mouse));
        }

        Device Mouse => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        static T Ok<T>(IHttpActionResult result)
        {
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        static string Error(IHttpActionResult result)
        {
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        // At sign-in the mouse is given its default profile, as the Blade's configurator gives
        // it, and starts from the DPI stages and power management it ships: its DPI reads, its own
        // DPI change reaches the hub's clients and sets its active stage, and its power management
        // reads before anything is put.
        [Fact]
        public void TheMouseStartsWithItsDefaultProfileDpiStagesAndPowerManagement()
        {
            var clients = new DeviceTests.RecordingClients();
            var previous = GlobalHost.ConnectionManager;
            GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => clients);
            try
            {
                Assert.Equal(1800u, Ok<DPI>(_container.GetInstance<DPIController>().Get(Mouse.Handle)).X);

                _container.GetInstance<IHubManager<DeviceEventsHubManager>>().OnConnected("client-1");
                _container.GetInstance<DeviceEventsHub>().TestDPIChangeCallback(Mouse.Handle, 3200, 3200);

                Assert.Equal(Mouse, Assert.Single(clients.Calls, c => c.Key == "OnDPIChange").Value[0]);
                var stages = Ok<DPIStages>(_container.GetInstance<DPIStagesController>().Get(Mouse.Handle));
                Assert.Equal(new uint[] { 400, 800, 3200, 3200, 6400 }, stages.Stages.Select(x => x.X));
                Assert.Equal(900, Ok<PowerManagement>(_container.GetInstance<PowerManagementController>().Get(Mouse.Handle)).SleepModeInSeconds);
            }
            finally
            {
                GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => previous);
            }
        }

        // An added keymap is named and becomes the active one; deleting the active keymap
        // activates the one before it, and the last keymap stays.
        [Fact]
        public void KeymapsAreAddedSwitchedAndDeletedButTheLastOneStays()
        {
            var controller = _container.GetInstance<KeymappingsController>();

            var first = Ok<Keymapping>(controller.PostAddKeymap(Mouse));
            var second = Ok<Keymapping>(controller.PostAddKeymap(Mouse));
            Assert.Equal(new[] { "Keymap 1", "Keymap 2" }, new[] { first.Name, second.Name });
            Assert.Equal(second.Id, Ok<Keymappings>(controller.Get(Mouse.Handle)).ActiveKeymapId);

            Assert.True(Ok<bool>(controller.PostSwitchActiveKeymap(new Keymappings { Device = Mouse, ActiveKeymapId = first.Id })));
            Assert.True(Ok<bool>(controller.PostDeleteKeymap(Mouse.Handle, first.Id)));

            var read = Ok<Keymappings>(controller.Get(Mouse.Handle));
            Assert.Equal(second.Id, read.KeymapList.Single().Id);
            Assert.Equal(second.Id, read.ActiveKeymapId);
            Assert.StartsWith("Delete keymap failed", Error(controller.PostDeleteKeymap(Mouse.Handle, second.Id)));
        }

        // The mouse is on while its power switch is.
        [Fact]
        public void PowerStateFollowsTheMousePowerSwitch()
        {
            var controller = _container.GetInstance<PowerManagementController>();

            Assert.True(Ok<bool>(controller.GetPowerState(Mouse.Handle)));
            Assert.True(_container.GetInstance<SimulatedMouseFeatureImpl>().Set(new PowerSwitch { Device = Mouse, State = 0 }));
            Assert.False(Ok<bool>(controller.GetPowerState(Mouse.Handle)));
        }

        // On the host 247 keeps the mouse's surfaces: it starts the mouse from the defaults file
        // the device stand-in ships, and the surface calls reach it through the mouse.
        [Fact]
        public void SurfaceCallsReachTheZentevikResolverStartedFromTheShippedDefaults()
        {
            var controller = _container.GetInstance<SensorCalibrationController>();
            var surface = new Surface { Id = Guid.NewGuid(), SurfaceID = SurfaceID.Custom, Name = "Desk" };

            Assert.Equal(surface.Id, Ok<Surface>(controller.PostAddSurface(Mouse.Handle, surface)).Id);
            Assert.True(Ok<bool>(controller.StartCalibration(Mouse.Handle, surface)));

            var read = Ok<SensorCalibration>(controller.Get(Mouse.Handle));
            Assert.Equal(new[] { SurfaceID.Goliathus_Speed, SurfaceID.Goliathus_Control, SurfaceID.Firefly }, read.IxtelinSurfaces.ToArray());
            Assert.Equal("Desk", read.Surfaces.Single().Name);
            Assert.Equal(surface.Id, read.ActiveSurfaceGuid);
        }
    }
}
