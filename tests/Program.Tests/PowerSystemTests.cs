/*
 * Drives the service's power and system controllers through a SimpleInjector container that
 * Compose builds from the host's packages, with the DeviceSimulator devices in place of hardware.
 * xUnit makes a new instance of the class for each test, so each test gets its own container,
 * while storage and the account folder on disk are shared. Keyboard tests first clear the
 * keyboard's storage folder through Keyboard, then sign in so the configurator refreshes that
 * device's settings. Results are unwrapped by Ok and Error, and Dispose deletes every recorded
 * folder that still exists.
 */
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
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.PowerSettingsHandlerLib;
using Common.Storage;
using Configurator.Charlotte;
using Contract.BatteryLib;
using Contract.Central;
using Contract.Common;
using Contract.HardwareModuleLib;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Contract.MappingsLib;
using Contract.PowerManagementLib;
using Contract.PowerSourceLib;
using Contract.PowerSwitchLib;
using Controller.BatteryLib;
using Controller.HardwareModuleLib;
using Controller.PowerManagementLib;
using Controller.PowerSourceLib;
using Controller.PowerSwitchLib;
using Controller.System.FunctionSwitchLib;
using Controller.System.LightingLib;
using Controller.System.PerformanceModeLib;
using Controller.System.ScreenRefreshRateLib;
using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;
using Contract.System.ScreenRefreshRateLib;
using Contract.System.SnipeModeLib;
using Common.DisplaySettingHandlerLib;
using DeviceSimulator;
using Microsoft.Win32;
using ValdeNia_ManagedCommon;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Storage and the account folder are process-wide, so these tests run in the lighting tests'
    // collection, one after another.
    [Collection("Lighting engine")]
    public class PowerSystemTests : IDisposable
    {
        /// <summary>
        /// Registered over the packages' IDummyDeviceManager once overriding is enabled in Compose,
        /// it reports an empty set of dummy devices.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // As in the lighting tests: 307's MappingsChecker stands on parts these jobs do not use.
        class MappingsCheckerSpy : IMappingsChecker
        {
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { }
            /// <summary>
            /// Both validators return true without touching the ref list, so any mappings the jobs
            /// pass in are accepted as they are.
            /// </summary>
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        /// <summary>
        /// Handle the tests use as one that finds no device: every controller Get with it is
        /// expected to give an internal-server-error result whose message says the device instance
        /// is null.
        /// </summary>
        const long Unknown = 0x7777;
        /// <summary>
        /// Paths to remove in Dispose, gathered while the test runs; the same folder is recorded
        /// once per test because Keyboard checks Contains before adding.
        /// </summary>
        readonly List<string> _folders = new List<string>();
        readonly Container _container;

        public PowerSystemTests()
        {
            // Composed in the constructor, so each test starts from freshly built singletons,
            // though anything stored on disk by earlier tests is still there.
            _container = Compose();
        }

        public void Dispose()
        {
            // The Where keeps only paths that exist as directories at the end, so Directory.Delete
            // is not called on a path that is already gone; the true flag removes the contents as
            // well.
            foreach (var folder in _folders.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }

        // The display setting comes from the UI: asked through the application events hub, it
        // answers with SetDisplaySetting. Here the UI answers at once.
        class DisplaySettingUi : IGetDisplaySettingImpl
        {
            /// <summary>
            /// The value the screen refresh rate test expects to read back as DisplaySetting.
            /// </summary>
            public const uint Setting = 2;
            readonly IDisplaySettingInfo _info;
            public DisplaySettingUi(IDisplaySettingInfo info) { _info = info; }
            /// <summary>
            /// The answer is given within the call itself: the setting is written first, then
            /// HasCompleted is set, all on the caller's thread.
            /// </summary>
            public void GetDisplaySetting() { _info.setting = Setting; _info.HasCompleted = true; }
        }

        // The power and system side of the service as the host joins it: the packages of these
        // parts, the device, storage, account, profile and keyboard parts they stand on, the device
        // stand-in, and what the host registers itself.
        static Container Compose()
        {
            var container = new Container();
            // Registered before the packages so that their services can take the logger; tests
            // also pass this same singleton into commands and feature implementations.
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            // Each listed assembly's packages add their own registrations; any second registration
            // of a service here would throw, since overriding is only switched on further down.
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
                typeof(Common.GlobalAppSettingsLib.GlobalAppSettingsManagerPackage).Assembly,
                typeof(Common.LightingLib.LightingPackage).Assembly,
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
                typeof(Resolver.Storage.LedPowerSettingsLib.LedPowerSettingsDataResolverPackage).Assembly,
                typeof(Common.GameManager.GameManagerPackage).Assembly,
                typeof(Configurator.Charlotte.CharlottePackage).Assembly,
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
                typeof(Resolver.Storage.MappingsLib.MappingsDataResolverPackage).Assembly,
                typeof(Resolver.Storage.DefaultMappingsLib.DefaultMappingsPackage).Assembly,
                typeof(Resolver.Storage.PowerManagementLib.PowerManagementResolverPackage).Assembly,
                typeof(Resolver.Storage.System.FunctionSwitchLib.FunctionSwitchDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.PerformanceModeLib.PerformanceModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.SnipeModeLib.SnipeModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.LightingLib.SystemLightingDataResolverPackage).Assembly,
                typeof(BatteryControllerPackage).Assembly,
                typeof(PowerSourceControllerPackage).Assembly,
                typeof(PowerSwitchControllerPackage).Assembly,
                typeof(PowerManagementControllerPackage).Assembly,
                typeof(HardwareModuleControllerPackage).Assembly,
                typeof(FunctionSwitchControllerPackage).Assembly,
                typeof(SystemLightingControllerPackage).Assembly,
                typeof(PerformanceModeControllerPackage).Assembly,
                typeof(ScreenRefreshRateControllerPackage).Assembly,
            });
            // One singleton registration is added for two interfaces, so ISystemStatus and
            // ISystemEvents resolve to the same SystemEventsHandler, and an event the tests raise
            // through ISystemStatus reaches the instance that ISystemEvents hands out.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            // From here a second registration of a service replaces the first instead of throwing,
            // which is what lets the two registrations below take the place of any that the
            // packages made.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            container.Register<IGetDisplaySettingImpl, DisplaySettingUi>(Lifestyle.Singleton);

            // Resolving device detection builds it now, as the host does at start; Mouse and
            // Keyboard look devices up in the connected list right after Compose returns and
            // expect them to be there.
            container.GetInstance<IDeviceDetection>();
            return container;
        }

        /// <summary>
        /// Single throws unless exactly one connected device carries the simulator's mouse handle,
        /// so a missing or duplicated mouse fails the test at this point.
        /// </summary>
        static Device Mouse(Container container) =>
            container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        Device Mouse() => Mouse(_container);

        // The keyboard's stored profiles and features start empty and are removed at the end.
        // After the sign-in the service refreshes the device's settings, which gives the keyboard
        // its default profile.
        Device SignedInKeyboard()
        {
            // Clears the keyboard's stored folder before the sign-in, so the refresh below starts
            // with nothing stored.
            var keyboard = Keyboard();
            SignIn(_container);
            // The refresh goes through the configurator manager like any other command;
            // ExecuteCommand returning false fails the test before any feature is set.
            Assert.True(_container.GetInstance<IConfiguratorManager>().ExecuteCommand(new RefreshSettingsCommand(_container.GetInstance<ITextLogger>(), keyboard)));
            return keyboard;
        }

        Device Keyboard()
        {
            var keyboard = _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.CharlotteKeyboard.Handle).Device;
            // The storage folder is the offline account's settings root joined with the keyboard's
            // relative storage path from Utility.
            var folder = Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot, _container.GetInstance<Utility>().GetDeviceStoragePath(keyboard));
            // Only the first call in a test clears the folder, so a later call in the same test
            // keeps what that test has stored.
            if (!_folders.Contains(folder))
            {
                _folders.Add(folder);
                // Removes whatever an earlier test or run left for the keyboard.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            return keyboard;
        }

        // The account service loads the user's settings after the sign-in; the offline stand-in
        // signs in without announcing that, so the test announces it as the service does.
        static void SignIn(Container container)
        {
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            // Raises the account's events through their private backing fields, which for
            // field-like events carry the event's name; if the field is missing or no handler is
            // attached, the ?. calls make the step do nothing.
            var loaded = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loaded?.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            // Completion is raised after the pre-load event, in the same order as the service
            // raises them, and both events carry the ACCOUNT reason.
            var completed = accounts.GetType().GetField(nameof(IAccounts.OnCompletedPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (completed?.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
        }

        static T Ok<T>(IHttpActionResult result)
        {
            // Assert.IsType matches the exact type, so the result must be an
            // OkNegotiatedContentResult of exactly T; for example, Ok<bool>(controller.Put(item))
            // fails on an error result or on an Ok that carries another content type.
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        static string Error(IHttpActionResult result)
        {
            // A controller error is expected as a negotiated string result with status 500; the
            // message is returned so the caller can compare its exact text.
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        [Fact]
        public void BatteryOfTheMouseIsListedAndReadAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<BatteryController>();

            // The simulated mouse reports a battery at 100 percent that is not charging.
            var read = Ok<Battery>(controller.Get(Mouse().Handle));
            Assert.Equal(100u, read.BatteryPercentage);
            Assert.Equal(BatteryState.NotCharging, read.BatteryState);
            // GetAll must include the mouse exactly once, since Single throws on none or on more
            // than one.
            Assert.Equal(100u, Ok<List<Battery>>(controller.GetAll()).Single(x => x.Device.Handle == Mouse().Handle).BatteryPercentage);
            Assert.Equal("BatteryController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void PowerSourceAndPowerSwitchOfTheMouseAreReadAndAnUnknownHandleIsAnError()
        {
            var source = _container.GetInstance<PowerSourceController>();
            var powerSwitch = _container.GetInstance<PowerSwitchController>();

            // Compares the whole Device object that the power source result carries against the
            // connected mouse.
            Assert.Equal(Mouse(), Ok<PowerSource>(source.Get(Mouse().Handle)).Device);
            Assert.Equal(1u, Ok<PowerSwitch>(powerSwitch.Get(Mouse().Handle)).State);
            Assert.Equal("PowerSourceController: Device instance is null.", Error(source.Get(Unknown)));
            Assert.Equal("PowerSwitchController: Device instance is null.", Error(powerSwitch.Get(Unknown)));
        }

        [Fact]
        public void HardwareModuleOfTheMouseIsListedAndReadAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<HardwareModuleController>();

            // The simulated mouse reports hardware module type 0.
            Assert.Equal(0, Ok<HardwareModule>(controller.Get(Mouse().Handle)).Type);
            // With a predicate, Assert.Single requires exactly one listed module to belong to the
            // mouse.
            Assert.Single(Ok<List<HardwareModule>>(controller.GetAll()), x => x.Device.Handle == Mouse().Handle);
            Assert.Equal("HardwareModuleController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void PowerManagementPutIsReturnedByGetAlsoAfterARestartAndMistakesAreErrors()
        {
            var controller = _container.GetInstance<PowerManagementController>();
            var root = ((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot;
            // Records the mouse's power management path so that Dispose can remove it at the end
            // of the test.
            _folders.Add(Path.Combine(root, _container.GetInstance<Utility>().GetPowerManagementFilePath(Mouse())));
            var item = new PowerManagement
            {
                Device = Mouse(), SleepModeInSeconds = 300, BlinkLedPercentage = 15,
                DockChargingEffect = DockChargingEffect.FollowCurrentLightingEffect, Color = new RzColor { Red = 10, Green = 20, Blue = 30 }
            };

            // Nothing is stored for the mouse before the put, and nothing was loaded.
            Assert.StartsWith("Get failed for", Error(controller.Get(Mouse().Handle)));
            // Put answers Ok with true when it succeeds; the Get below must then return an item
            // equal to the one that was put.
            Assert.True(Ok<bool>(controller.Put(item)));
            Assert.Equal(item, Ok<PowerManagement>(controller.Get(Mouse().Handle)));

            // The resolver keeps the account's copy: a restarted service loads it once the user's
            // settings are loaded.
            var restarted = Compose();
            // The host builds its singletons at start; looking the mouse up builds its configurator
            // and the data resolver before the sign-in.
            restarted.GetInstance<IConfiguratorManager>().FindDevice(Mouse(restarted).Handle);
            // The account's copy is only read by the new container's resolver once the sign-in
            // events are raised.
            SignIn(restarted);
            Assert.Equal(item, Ok<PowerManagement>(restarted.GetInstance<PowerManagementController>().Get(Mouse(restarted).Handle)));

            // A null feature is reported with its own message, which names the feature rather than
            // the device.
            Assert.Equal("PowerManagementController: Feature instance is null.", Error(controller.Put(null)));
            Assert.Equal("PowerManagementController: Device instance is null.", Error(controller.Get(Unknown)));
            // GetPowerState's message carries no controller prefix and starts in lower case, so
            // the exact text is compared.
            Assert.Equal("device instance is null.", Error(controller.GetPowerState(Unknown)));
        }

        [Fact]
        public void FunctionSwitchPutIsReturnedByGetAndWrittenIntoTheKeyboard()
        {
            var controller = _container.GetInstance<FunctionSwitchController>();
            var keyboard = SignedInKeyboard();

            // Both key states are set to true, so reading back either one as false would show the
            // put was lost.
            Assert.True(Ok<bool>(controller.Put(new FunctionSwitch { Device = keyboard, FNKeyState = true, MediaKeyState = true })));

            var read = Ok<FunctionSwitch>(controller.Get(keyboard.Handle));
            Assert.True(read.FNKeyState && read.MediaKeyState);
            Assert.True(Ok<List<FunctionSwitch>>(controller.GetAll()).Single(x => x.Device.Handle == keyboard.Handle).FNKeyState);
            // The simulator's mappings resolver reports the function lock as on for the keyboard,
            // showing that the put reached the device's mappings and was not only stored.
            Assert.True(_container.GetAllInstances<IDeviceMappingsFunctionLock>().OfType<SimulatedMappingsResolver>().Single().FunctionLock(keyboard));
            Assert.Equal("FunctionSwitchController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void PerformanceModePutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<PerformanceModeController>();
            var keyboard = SignedInKeyboard();

            // The keyboard is signed in first, so the mode is stored for its default profile.
            Assert.True(Ok<bool>(controller.Put(new PerformanceMode { Device = keyboard, Mode = PerformanceModeType.Gaming })));

            Assert.Equal(PerformanceModeType.Gaming, Ok<PerformanceMode>(controller.Get(keyboard.Handle)).Mode);
            Assert.Equal(PerformanceModeType.Gaming, Ok<List<PerformanceMode>>(controller.GetAll()).Single(x => x.Device.Handle == keyboard.Handle).Mode);
            Assert.Equal("PerformanceModeController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void ScreenRefreshRatePutIsReturnedByGetAndByFeatureWithTheDisplaySetting()
        {
            var controller = _container.GetInstance<ScreenRefreshRateController>();
            // Unlike the other keyboard tests, this one does not sign in before the put.
            var keyboard = Keyboard();

            Assert.True(Ok<bool>(controller.Put(new ScreenRefreshRate { Device = keyboard, RefreshRate = 144 })));

            var read = Ok<ScreenRefreshRate>(controller.Get(keyboard.Handle));
            // The read joins the stored rate, 144, with the display setting that DisplaySettingUi
            // answers, 2, giving the pair {144, 2}.
            Assert.Equal(new uint[] { 144, DisplaySettingUi.Setting }, new[] { read.RefreshRate, read.DisplaySetting });
            // PostGetMappings is given an item that carries only the device, and answers with the
            // stored rate filled in.
            Assert.Equal(144u, Ok<ScreenRefreshRate>(controller.PostGetMappings(new ScreenRefreshRate { Device = keyboard })).RefreshRate);
            Assert.Equal("Device instance is null.", Error(controller.PostGetMappings(null)));
            Assert.Equal("ScreenRefreshRateController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void SystemLightingPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<SystemLightingController>();
            var keyboard = SignedInKeyboard();
            var item = new SystemLighting { Device = keyboard, IsOn = false, Brightness = 40, LogoEffect = "breathing" };

            // Sets the lighting off, at brightness 40 and with a logo effect, so that each of the
            // three fields read back is a value that was set.
            Assert.True(Ok<bool>(controller.Put(item)));

            var read = Ok<SystemLighting>(controller.Get(keyboard.Handle));
            // The values are compared as boxed objects, so 40u must match a uint Brightness; a
            // boxed int 40 would not equal it.
            Assert.Equal(new object[] { false, 40u, "breathing" }, new object[] { read.IsOn, read.Brightness, read.LogoEffect });
            Assert.Equal(40u, Ok<List<SystemLighting>>(controller.GetAll()).Single(x => x.Device.Handle == keyboard.Handle).Brightness);
            Assert.Equal("SystemLightingController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void SystemFeaturesReadByTheDataContractSerializerKeepTheirFeature()
        {
            // One instance of each feature type, built with its constructor, whose Feature value
            // is then compared after a round trip.
            foreach (IFeature item in new IFeature[] { new SystemLighting(), new PerformanceMode(), new Contract.GamingModeLib.GamingMode() })
            {
                // DataContractSerializer creates the object it reads without running its
                // constructor, so the Feature value has to come back through the serialized data
                // to match.
                var serializer = new System.Runtime.Serialization.DataContractSerializer(item.GetType());
                var stream = new MemoryStream();
                serializer.WriteObject(stream, item);
                // Rewinds the stream that was just written so that ReadObject reads from its
                // start.
                stream.Position = 0;

                Assert.Equal(item.Feature, ((IFeature)serializer.ReadObject(stream)).Feature);
            }
        }

        [Fact]
        public void ABatteryEventReappliesTheSavedSystemLightingToTheKeyboard()
        {
            var keyboard = SignedInKeyboard();
            Assert.True(Ok<bool>(_container.GetInstance<SystemLightingController>().Put(new SystemLighting { Device = keyboard, Brightness = 40 })));
            var memory = _container.GetInstance<SimulatedDeviceMemory>();
            // Places a brightness of 90 in the simulated device's memory, so reading 40 back
            // afterwards shows that the event wrote the saved value over it.
            memory.Hold(keyboard.Handle, new SystemLighting { Device = keyboard, Brightness = 90 });

            // 051 hands the host's battery event on to the keyboard's configurator, which tells the
            // device and writes the saved lighting into it again.
            _container.GetInstance<ISystemStatus>().OnBatteryEvent(25);

            SystemLighting held;
            // TryGet must find lighting held for the keyboard before its brightness is checked.
            Assert.True(memory.TryGet(keyboard.Handle, out held));
            Assert.Equal(40u, held.Brightness);
        }

        // The same for a change of power line; where the platform cannot tell the line (Mono), the
        // keyboard is told it runs on AC.
        [Fact]
        public void APowerLineChangeReappliesTheSavedSystemLightingToTheKeyboard()
        {
            var keyboard = SignedInKeyboard();
            Assert.True(Ok<bool>(_container.GetInstance<SystemLightingController>().Put(new SystemLighting { Device = keyboard, Brightness = 40 })));
            var memory = _container.GetInstance<SimulatedDeviceMemory>();
            // The same setup as the battery test: 40 is saved, and 90 is held in the device's
            // memory beforehand.
            memory.Hold(keyboard.Handle, new SystemLighting { Device = keyboard, Brightness = 90 });

            // Raised as a power mode change from Microsoft.Win32, which is what the system status
            // handler receives for a change of power line.
            _container.GetInstance<ISystemStatus>().OnPowerEvent(PowerModes.StatusChange);

            SystemLighting held;
            Assert.True(memory.TryGet(keyboard.Handle, out held));
            Assert.Equal(40u, held.Brightness);
        }

        // A keyboard with a system lighting resolver but no power resolver reports the power line
        // and battery calls as failed.
        [Fact]
        public void PowerAndBatteryCallsFailWithoutAPowerResolver()
        {
            // Built by hand instead of through the container: every feature resolver list is empty
            // except system lighting, and the system power resolver array is empty, so the power
            // line and battery calls have no resolver to reach.
            var device = new DeviceCharlotteFeatureImpl(_container.GetInstance<ITextLogger>(), new CharlotteDeviceInstance(), null,
                None<Contract.Feature.Mode.FeatureMode>(), None<LedPowerState>(), None<Contract.GamingModeLib.GamingMode>(), None<Contract.LedBrightnessLib.LedBrightness>(),
                _container.GetAllInstances<IDeviceFeatureResolver<SystemLighting>>(), None<PerformanceMode>(), None<ScreenRefreshRate>(),
                new IDeviceMappingsResolver[0], new IDeviceMappingsFunctionLock[0], new ISystemPowerResolver[0], null, null, null, null, null);
            // Starts at 7 so that the ref argument holds a value; only the call's false result is
            // asserted, not this value.
            uint percentage = 7;

            Assert.False(device.SetPowerStatusChanged(PowerStatusEnum.OnPowerPluggedIn));
            Assert.False(device.SetBatteryPercentageValue(50));
            Assert.False(device.GetBatteryPercentageValue(ref percentage));
        }

        /// <summary>
        /// Gives an empty resolver array for one feature type when building the feature
        /// implementation by hand.
        /// </summary>
        static IDeviceFeatureResolver<T>[] None<T>() where T : IFeature => new IDeviceFeatureResolver<T>[0];

        // 051 turns the keyboard's lighting off once the user has been idle for the keyboard's idle
        // time, and on again at the next input.
        [Fact]
        public void IdleLightingGoesOffPastTheKeyboardIdleTimeAndComesBackOnInput()
        {
            var keyboard = SignedInKeyboard();
            // The keyboard configurator's feature implementation is taken as the LED power
            // settings resolver, so the settings go straight to it.
            IFeatureResolver<LedPowerSettings> settings = _container.GetInstance<CharlotteFeatureImpl>();
            // IdleState 1 turns idle dimming on, and IdleStateValue 120 is the idle time that the
            // inputs below are measured against.
            Assert.True(settings.Set(new LedPowerSettings { Device = keyboard, IdleState = 1, IdleStateValue = 120 }));
            var idle = _container.GetInstance<IUserLastInputInfo>();

            // An idle value of 100 is below 120, so the lighting stays on; 300 below is past it
            // and turns the lighting off, and 1 then counts as new input, which turns it on again.
            idle.SetLastInputInfo(100);
            Assert.True(LightingOn(keyboard));
            idle.SetLastInputInfo(300);
            Assert.False(LightingOn(keyboard));
            idle.SetLastInputInfo(1);
            Assert.True(LightingOn(keyboard));
        }

        // 051 turns the keyboard's lighting off each time the display goes off: the display
        // coming back on resumes the keyboard, so the next display-off darkens it again.
        [Fact]
        public void LightingGoesOffWithTheDisplayEachTime()
        {
            var keyboard = SignedInKeyboard();
            IFeatureResolver<LedPowerSettings> settings = _container.GetInstance<CharlotteFeatureImpl>();
            Assert.True(settings.Set(new LedPowerSettings { Device = keyboard, DisplayState = 1 }));
            var system = _container.GetInstance<ISystemStatus>();
            // Command that turns the keyboard lighting back on; it is run after each check so that
            // the next display-off has lit lighting to darken.
            var lightingOn = new LedStateCommand(_container.GetInstance<ITextLogger>(), new LedPowerState { Device = keyboard, State = (uint)LedPowerState.PowerState.On });

            system.OnDisplayState(false);
            Assert.False(LightingOn(keyboard));
            system.OnDisplayState(true);
            // Turns the lighting on again after the display comes back, so the second display-off
            // is checked against a lit keyboard.
            Assert.True(_container.GetInstance<IConfiguratorManager>().ExecuteCommand(lightingOn));
            system.OnDisplayState(false);
            Assert.False(LightingOn(keyboard));
            Assert.True(_container.GetInstance<IConfiguratorManager>().ExecuteCommand(lightingOn));
        }

        static bool LightingOn(Device device)
        {
            bool on;
            // Reads the state straight from the simulated device's native lighting module through
            // a device instance that is disposed after the read; the read itself must succeed.
            using (var instance = new CDeviceInstM(device))
                Assert.True(LightingModule.Lighting_GetState(instance.DeviceInst(), out on));
            return on;
        }

        [Fact]
        public void SnipeModeOfAProfileWithNothingStoredIsOnAndStored()
        {
            var keyboard = SignedInKeyboard();
            var resolver = _container.GetAllInstances<IDataFeatureResolver<SnipeMode>>().Single();
            var item = new SnipeMode { Device = keyboard, State = SnipeModeState.Off };

            // With nothing stored for the profile, Get replaces the Off state that was passed in
            // with On.
            Assert.True(resolver.Get(ref item));
            Assert.Equal(SnipeModeState.On, item.State);

            item.State = SnipeModeState.Off;
            item.Scaling = 3;
            // Stores the changed state and a scaling of 3 for the same profile; a fresh item then
            // has to read both values back.
            Assert.True(resolver.Set(item));
            var read = new SnipeMode { Device = keyboard };
            Assert.True(resolver.Get(ref read));
            // The scaling is compared as a boxed 3u, so it must be a uint to be equal.
            Assert.Equal(new object[] { SnipeModeState.Off, 3u }, new object[] { read.State, read.Scaling });
        }

        [Fact]
        public void GpuPowerSwitchAnswersZeroWhereNoGpuPowerControlIsReached()
        {
            // With no GPU power control reached, the switch answers 0.
            Assert.Equal(0, new GpuPowerControl.GpuPowerSwitch().SetGPUPowerOn());
        }
    }
}
