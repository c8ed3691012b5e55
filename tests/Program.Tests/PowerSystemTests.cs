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
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.Storage;
using Contract.BatteryLib;
using Contract.Central;
using Contract.Common;
using Contract.HardwareModuleLib;
using Contract.MappingsLib;
using Contract.PowerManagementLib;
using Contract.PowerSourceLib;
using Contract.PowerSwitchLib;
using Controller.BatteryLib;
using Controller.HardwareModuleLib;
using Controller.PowerManagementLib;
using Controller.PowerSourceLib;
using Controller.PowerSwitchLib;
using DeviceSimulator;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Storage and the account folder are process-wide, so these tests run in the lighting tests'
    // collection, one after another.
    [Collection("Lighting engine")]
    public class PowerSystemTests : IDisposable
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

        const long Unknown = 0x7777;
        readonly List<string> _folders = new List<string>();
        readonly Container _container;

        public PowerSystemTests()
        {
            _container = Compose();
        }

        public void Dispose()
        {
            foreach (var folder in _folders.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }

        // The power and system side of the service as the host joins it: the packages of these
        // parts, the device, storage and account parts they stand on, the device stand-in, and
        // what the host registers itself.
        static Container Compose()
        {
            var container = new Container();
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
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.PowerManagementLib.PowerManagementResolverPackage).Assembly,
                typeof(BatteryControllerPackage).Assembly,
                typeof(PowerSourceControllerPackage).Assembly,
                typeof(PowerSwitchControllerPackage).Assembly,
                typeof(PowerManagementControllerPackage).Assembly,
                typeof(HardwareModuleControllerPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);

            container.GetInstance<IDeviceDetection>();
            return container;
        }

        static Device Mouse(Container container) =>
            container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        Device Mouse() => Mouse(_container);

        // The account service loads the user's settings after the sign-in; the offline stand-in
        // signs in without announcing that, so the test announces it as the service does.
        static void SignIn(Container container)
        {
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            var loaded = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loaded?.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
        }

        static T Ok<T>(IHttpActionResult result)
        {
            var err = result as NegotiatedContentResult<string>; if (err != null) throw new Exception("DBG " + err.Content);
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        static string Error(IHttpActionResult result)
        {
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        [Fact]
        public void BatteryOfTheMouseIsListedAndReadAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<BatteryController>();

            var read = Ok<Battery>(controller.Get(Mouse().Handle));
            Assert.Equal(100u, read.BatteryPercentage);
            Assert.Equal(BatteryState.NotCharging, read.BatteryState);
            Assert.Equal(100u, Ok<List<Battery>>(controller.GetAll()).Single(x => x.Device.Handle == Mouse().Handle).BatteryPercentage);
            Assert.Equal("BatteryController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void PowerSourceAndPowerSwitchOfTheMouseAreReadAndAnUnknownHandleIsAnError()
        {
            var source = _container.GetInstance<PowerSourceController>();
            var powerSwitch = _container.GetInstance<PowerSwitchController>();

            Assert.Equal(Mouse(), Ok<PowerSource>(source.Get(Mouse().Handle)).Device);
            Assert.Equal(1u, Ok<PowerSwitch>(powerSwitch.Get(Mouse().Handle)).State);
            Assert.Equal("PowerSourceController: Device instance is null.", Error(source.Get(Unknown)));
            Assert.Equal("PowerSwitchController: Device instance is null.", Error(powerSwitch.Get(Unknown)));
        }

        [Fact]
        public void HardwareModuleOfTheMouseIsListedAndReadAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<HardwareModuleController>();

            Assert.Equal(0, Ok<HardwareModule>(controller.Get(Mouse().Handle)).Type);
            Assert.Single(Ok<List<HardwareModule>>(controller.GetAll()), x => x.Device.Handle == Mouse().Handle);
            Assert.Equal("HardwareModuleController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void PowerManagementPutIsReturnedByGetAlsoAfterARestartAndMistakesAreErrors()
        {
            var controller = _container.GetInstance<PowerManagementController>();
            var root = ((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot;
            _folders.Add(Path.Combine(root, _container.GetInstance<Utility>().GetPowerManagementFilePath(Mouse())));
            var item = new PowerManagement
            {
                Device = Mouse(), SleepModeInSeconds = 300, BlinkLedPercentage = 15,
                DockChargingEffect = DockChargingEffect.FollowCurrentLightingEffect, Color = new RzColor { Red = 10, Green = 20, Blue = 30 }
            };

            var r0 = controller.Put(item); if (!(r0 is OkNegotiatedContentResult<bool>)) throw new Exception(string.Join("\n", ((ListLogger)_container.GetInstance<ITextLogger>()).Lines.Where(l => !l.StartsWith("Info") && !l.StartsWith("Debug"))));
            Assert.True(Ok<bool>(r0));
            Assert.Equal(item, Ok<PowerManagement>(controller.Get(Mouse().Handle)));

            // The resolver keeps the account's copy: a restarted service loads it once the user's
            // settings are loaded.
            var restarted = Compose();
            restarted.Verify();
            SignIn(restarted);
            var lg = (ListLogger)restarted.GetInstance<ITextLogger>(); try {
            Assert.Equal(item, Ok<PowerManagement>(restarted.GetInstance<PowerManagementController>().Get(Mouse(restarted).Handle)));
            } catch (Exception e) { throw new Exception(e.Message + "\n" + string.Join("\n", lg.Lines.Where(l => !l.StartsWith("Info") && !l.StartsWith("Debug")))); }
            Assert.Equal(item, Ok<PowerManagement>(restarted.GetInstance<PowerManagementController>().Get(Mouse(restarted).Handle)));

            Assert.Equal("PowerManagementController: Feature instance is null.", Error(controller.Put(null)));
            Assert.Equal("PowerManagementController: Device instance is null.", Error(controller.Get(Unknown)));
            Assert.Equal("device instance is null.", Error(controller.GetPowerState(Unknown)));
        }

        [Fact]
        public void PowerManagementOfADeviceNeverSetIsAnError()
        {
            var controller = _container.GetInstance<PowerManagementController>();

            Assert.StartsWith("Get failed for", Error(controller.Get(Mouse().Handle)));
        }
    }
}
