using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.DisplaySettingHandlerLib;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.Storage;
using Contract.Central;
using Contract.Common;
using Contract.MappingsLib;
using Contract.PowerManagementLib;
using Contract.System.PerformanceModeLib;
using Controller.DeviceLib;
using Controller.PowerManagementLib;
using Controller.System.PerformanceModeLib;
using DeviceSimulator;
using Microsoft.Owin.Hosting;
using SimpleInjector;
using SimpleInjector.Packaging;
using Welbevia.Host;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The client's device controls (WPF, so not run here) set a device's setting through a service
    /// client of 210 and the host's route. These tests send what a control sends, through that
    /// client, to the host started in process, and read it back as the control reads it on load.
    /// </summary>
    [Collection("Lighting engine")]
    public class DeviceControlTests
    {
        // Performance tab (371): a mode picked and a mode's fan set to manual at a speed; the tab
        // sends the whole snapshot and reads it back when it is shown again.
        [Fact]
        public void PerformanceTabModeAndManualFanSpeedAreKeptByTheService()
        {
            Assert.Equal("True Gaming manual 2500", DeviceControlHost.Run((c, keyboard, mouse) => c.PerformanceRoundTrip(keyboard)));
        }

        // Function-key control (170): the keys switched between function and multimedia mode; the
        // state read on load is flipped and sent back.
        [Fact]
        public void FunctionKeyModeIsSwitchedAndReadBack()
        {
            Assert.Equal("True False True", DeviceControlHost.Run((c, keyboard, mouse) => c.FunctionKeyToggle(keyboard)));
        }

        // System brightness (178): the plugged-in brightness, toggle and logo effect are changed;
        // the rest of the setting is read again and sent as it was.
        [Fact]
        public void PluggedInBrightnessIsChangedAndTheRestOfTheSystemLightingKept()
        {
            Assert.Equal("True on 35 static | 60 breathing", DeviceControlHost.Run((c, keyboard, mouse) => c.PluggedInBrightnessChange(keyboard)));
        }

        // Low-battery and docked-charging controls (242, 255, 367): the warning level is changed and
        // the rest of the device's power settings are sent back as they were read.
        [Fact]
        public void LowBatteryLevelIsChangedAndTheOtherPowerSettingsAreKept()
        {
            Assert.Equal("True 25 300 FollowCurrentLightingEffect", DeviceControlHost.Run((c, keyboard, mouse) => c.LowBatteryLevelChange(mouse)));
        }

        // Mouse sensitivity without stages (138, 027): the slider's X is sent for both axes under
        // the mouse's active profile and read back as the control reads it on load.
        [Fact]
        public void MouseDpiSliderValueIsSentForTheActiveProfileAndReadBack()
        {
            Assert.Equal("True 1600 1600 False", DeviceControlHost.Run((c, keyboard, mouse) => c.DpiSliderChange(mouse)));
        }

        // Logo (044) and basic lighting (358) controls: the effect picked is sent for the
        // keyboard's active profile, and each control reads its effect for that profile on load.
        [Fact]
        public void LogoAndBasicLightingEffectsPickedAreReadBackForTheActiveProfile()
        {
            Assert.Equal("True breathing | True static", DeviceControlHost.Run((c, keyboard, mouse) => c.LogoAndBasicEffectChange(keyboard)));
        }

        // Battery indicator (276): the mouse's charge and charging state as the control shows them.
        [Fact]
        public void BatteryIndicatorReadsTheMouseChargeAndState()
        {
            Assert.Equal("100 NotCharging", DeviceControlHost.Run((c, keyboard, mouse) => c.BatteryRead(mouse)));
        }

        // Surface calibration (338): a custom surface added becomes the active surface, and the
        // mouse's calibration read again lists it as active.
        [Fact]
        public void CalibratedSurfaceIsAddedMadeActiveAndReadBack()
        {
            Assert.Equal("True True Desk active", DeviceControlHost.Run((c, keyboard, mouse) => c.SurfaceAdded(mouse)));
        }

        // Sensitivity stages (138 DPIStage, 027 DPIStages): the stages with the picked one active are
        // sent for the active profile and read back on load; the sliders take the mouse's limits.
        [Fact]
        public void MouseDpiStagesAreSentForTheActiveProfileAndReadBackWithTheLimits()
        {
            Assert.Equal("True 1 2 1600 | 100 16000 50", DeviceControlHost.Run((c, keyboard, mouse) => c.DpiStagesChange(mouse)));
        }

        // Polling rate (251): the rate the mouse reports, then the one picked in the combo.
        [Fact]
        public void PollingRatePickedIsSentAndReadBack()
        {
            Assert.Equal("1000 True 500", DeviceControlHost.Run((c, keyboard, mouse) => c.PollingRateChange(mouse)));
        }

        // Gaming mode (211): the state read on load, then "on" with Alt+Tab disabled sent for the
        // keyboard's active profile.
        [Fact]
        public void GamingModeSwitchedOnIsKeptForTheActiveProfile()
        {
            Assert.Equal("Off True On 1 0", DeviceControlHost.Run((c, keyboard, mouse) => c.GamingModeChange(keyboard)));
        }

        // Power indicator (238): shown as the device ships it, then the mouse's indicator on and
        // the mat's off, in the picked colour.
        [Fact]
        public void PowerIndicatorStatesAndColourAreSentAndReadBack()
        {
            Assert.Equal("1 255 | True 1 0 0,128,255", DeviceControlHost.Run((c, keyboard, mouse) => c.PowerIndicatorChange(mouse)));
        }

        // Audio enhancement (268, 370): Dolby switched on and the movie preset picked are sent for
        // the headset and read back as the page reads them on load.
        [Fact]
        public void DolbyAndEqualizerPresetAreSentAndReadBack()
        {
            Assert.Equal("0 default | True True 1 movie", DeviceControlHost.Run((c, keyboard, mouse) => c.AudioEnhancementChange(SimulatedDevice.Headset.Handle)));
        }

        // Idle lighting (185 SystemLightingControl): the display-off and idle settings are sent for
        // the keyboard's active profile and read back.
        [Fact]
        public void IdleLightingSettingsAreSentForTheActiveProfileAndReadBack()
        {
            Assert.Equal("True 1 1 300", DeviceControlHost.Run((c, keyboard, mouse) => c.IdleLightingChange(keyboard)));
        }
    }

    /// <summary>
    /// The host with the power and system parts (as PowerSystemTests joins them) and the simulated
    /// keyboard and mouse, serving at a free port in an app domain of its own; the client's side
    /// runs in another, since Web API looks for controllers in every assembly its domain has loaded
    /// and the client's (WPF) assembly cannot be loaded under Mono.
    /// </summary>
    public class DeviceControlHost : MarshalByRefObject
    {
        private class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        private class NoMappingsCheck : IMappingsChecker
        {
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { }
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        private Container container;
        private IDisposable app;
        private readonly List<string> written = new List<string>();

        /// <summary>Runs a client job (with the keyboard's and the mouse's handles) against a fresh host.</summary>
        public static string Run(Func<DeviceControlClient, long, long, string> job)
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DeviceControlTests-" + Guid.NewGuid().ToString("N"))).FullName;
            string uri = "http://127.0.0.1:" + ClientTests.FreePort();
            var config = ClientTests.ClientConfig(root, uri);

            try
            {
                var host = ClientTests.InDomain<DeviceControlHost>(config, "Host");
                var client = ClientTests.InDomain<DeviceControlClient>(config, "Client");
                host.Start(uri);
                try
                {
                    return job(client, SimulatedDevice.CharlotteKeyboard.Handle, SimulatedDevice.Mouse.Handle);
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                // The domains are left loaded, as in WindowTests: with them unloaded after a job,
                // the test process crashed under Mono at the next test.
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The host's container with the parts of these jobs, signed in, the keyboard with its
        /// default profile, the mouse with no power settings stored and the headset with none
        /// kept, serving at uri.
        /// </summary>
        public void Start(string uri)
        {
            container = BootStrapper.Instance.Container;
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceCallbacksPackage).Assembly,
                typeof(ConfiguratorPackage).Assembly,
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
                typeof(DisplaySettingHandlerPackage).Assembly,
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
                typeof(Resolver.Storage.System.PerformanceModeLib.PerformanceModeDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.FunctionSwitchLib.FunctionSwitchDataResolverPackage).Assembly,
                typeof(Resolver.Storage.System.LightingLib.SystemLightingDataResolverPackage).Assembly,
                typeof(DeviceControllerPackage).Assembly,
                typeof(PowerManagementControllerPackage).Assembly,
                typeof(PerformanceModeControllerPackage).Assembly,
                typeof(Controller.System.FunctionSwitchLib.FunctionSwitchControllerPackage).Assembly,
                typeof(Controller.System.LightingLib.SystemLightingControllerPackage).Assembly,
                typeof(Controller.ProfileLib.ProfileControllerPackage).Assembly,
                typeof(Resolver.Storage.DPILib.DPIDataResolverPackage).Assembly,
                typeof(Controller.DPILib.DPIControllerPackage).Assembly,
                typeof(Controller.LogoLightingEffectLib.LogoLightingEffectControllerPackage).Assembly,
                typeof(Controller.BasicLightingEffectsLib.BasicLightingEffectsControllerPackage).Assembly,
                typeof(Controller.BatteryLib.BatteryControllerPackage).Assembly,
                typeof(Resolver.Storage.SensorCalibration_ZentevikLib.SensorCalibrationResolverPackage_Zentevik).Assembly,
                typeof(Controller.SensorCalibrationLib.SensorCalibrationControllerPackage).Assembly,
                typeof(Resolver.Storage.DPIStagesLib.DPIStagesDataResolverPackage).Assembly,
                typeof(Controller.DPIStagesLib.DPIStagesControllerPackage).Assembly,
                typeof(Controller.DPILimitsLib.DPILimitsControllerPackage).Assembly,
                typeof(Controller.PollingRateLib.PollingRateControllerPackage).Assembly,
                typeof(Controller.GamingModeLib.GamingModeControllerPackage).Assembly,
                typeof(Resolver.Storage.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicatorResolverPackage).Assembly,
                typeof(Controller.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicatorControllerPackage).Assembly,
                typeof(Controller.AudioLib.AudioControllerPackage).Assembly,
                typeof(Controller.LedPowerSettingsLib.LedPowerSettingsControllerPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            container.Register<IMappingsChecker, NoMappingsCheck>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            // Web API's controller search skips the client's (WPF) types an earlier test's client
            // domain has loaded, as in WindowTests.
            container.RegisterSingleton<System.Web.Http.Dispatcher.IHttpControllerTypeResolver>(new WindowsHostSide.LoadableControllerTypes());

            // The host builds its singletons at start: looking the mouse up builds its configurator
            // and 247's surface resolver before the devices are detected (as DeviceSimulatorJobTests).
            container.GetInstance<IConfiguratorManager>().FindDevice(SimulatedDevice.Mouse.Handle);
            container.GetInstance<IDeviceDetection>();
            // The account service signs in and then announces the user's settings; the offline
            // stand-in does not announce them, so the host does as the service does.
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            foreach (var name in new[] { nameof(IAccounts.OnPreLoadUserSettings), nameof(IAccounts.OnCompletedPreLoadUserSettings) })
            {
                var field = accounts.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                (field.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            }
            var root = ((OfflineAccounts)accounts).SettingsRoot;
            var utility = container.GetInstance<Utility>();
            var keyboard = Connected(SimulatedDevice.CharlotteKeyboard.Handle);
            var mouse = Connected(SimulatedDevice.Mouse.Handle);
            written.Add(Path.Combine(root, utility.GetDeviceStoragePath(keyboard)));
            written.Add(Path.Combine(root, utility.GetPowerManagementFilePath(mouse)));
            written.Add(Path.Combine(root, utility.GetDeviceStoragePath(mouse)));
            written.Add(Path.Combine(root, utility.GetCalibrationsFilePath(mouse)));
            written.Add(SimulatedDeviceFlash.Folder(Connected(SimulatedDevice.Headset.Handle)));
            Clean();
            // After the sign-in the service refreshes the keyboard's settings, which gives it its
            // default profile.
            container.GetInstance<IConfiguratorManager>().ExecuteCommand(new RefreshSettingsCommand(container.GetInstance<ITextLogger>(), keyboard));
            app = WebApp.Start<Startup>(uri);
        }

        /// <summary>Stops serving and removes what the job stored.</summary>
        public void Stop()
        {
            app?.Dispose();
            Clean();
        }

        private void Clean()
        {
            foreach (var path in written)
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else if (File.Exists(path)) File.Delete(path);
            }
        }

        private Device Connected(long handle)
        {
            return container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == handle).Device;
        }
    }

    /// <summary>
    /// The client's side: the device as the client has it (from the host's device list) and the
    /// service clients the controls call, with the values the controls send.
    /// </summary>
    public class DeviceControlClient : MarshalByRefObject
    {
        private static Device Device(long handle)
        {
            return Ixtelin.Welbevia.Common.DeviceClient.GetAll().Single(d => d.Handle == handle);
        }

        /// <summary>"sent Mode ultrabook-fan rpm" as the Performance tab reads it back.</summary>
        public string PerformanceRoundTrip(long keyboard)
        {
            var client = new Ixtelin.Welbevia.Common.PerformanceModeClient();
            var sent = new PerformanceMode { Device = Device(keyboard), Mode = PerformanceModeType.Gaming };
            sent.UltrabookSetting.Auto = 0;
            sent.UltrabookSetting.FanRPM = 2500;

            bool taken = client.Set(sent).Result;

            var read = client.GetByDeviceHandle(keyboard);
            return taken + " " + read.Mode + " " + (read.UltrabookSetting.Auto == 0 ? "manual " : "auto ") + read.UltrabookSetting.FanRPM;
        }

        /// <summary>
        /// 170 SetAndLoadDevice, then UpdateKeyState for the other mode's button (fnState is the
        /// inverse of the backend flag): "taken before after" of the keyboard's FNKeyState.
        /// </summary>
        public string FunctionKeyToggle(long keyboard)
        {
            var client = new Ixtelin.Welbevia.Common.FunctionSwitchClient();
            var read = client.GetByDeviceHandle(keyboard);
            bool before = read.FNKeyState;
            bool fnState = before;
            read.FNKeyState = !fnState;
            bool taken = client.Set(read).Result;
            return taken + " " + before + " " + client.GetByDeviceHandle(keyboard).FNKeyState;
        }

        /// <summary>
        /// 178: the keyboard's system lighting stored with battery values, then
        /// btnBrightnessToggle1_Click with the plugged-in toggle on at 35 and the static logo;
        /// "taken on|off plugged-in-brightness effect | on-battery-brightness effect".
        /// </summary>
        public string PluggedInBrightnessChange(long keyboard)
        {
            var client = new Ixtelin.Welbevia.Common.SystemLightingClient();
            var device = Device(keyboard);
            var stored = new Contract.System.LightingLib.SystemLighting { Device = device };
            stored.OnBatteryBrightness.Brightness = 60;
            stored.OnBatteryBrightness.LogoEffect = "breathing";
            bool taken = client.Set(stored).Result;

            var getter = client.GetByDeviceHandle(keyboard);
            var setting = new Contract.System.LightingLib.SystemLighting { Device = device };
            setting.PluggedInBrightness.IsOn = true;
            setting.PluggedInBrightness.Brightness = 35;
            setting.PluggedInBrightness.LogoEffect = "static";
            setting.OnBatteryBrightness.IsOn = getter.OnBatteryBrightness.IsOn;
            setting.OnBatteryBrightness.Brightness = getter.OnBatteryBrightness.Brightness;
            setting.OnBatteryBrightness.LogoEffect = getter.OnBatteryBrightness.LogoEffect;
            setting.IsOn = getter.IsOn;
            setting.Brightness = getter.Brightness;
            setting.LogoEffect = getter.LogoEffect;
            setting.IsLinked = getter.IsLinked;
            setting.TurnOffOnBatteryLevel.Percentage = getter.TurnOffOnBatteryLevel.Percentage;
            setting.TurnOffOnBatteryLevel.State = getter.TurnOffOnBatteryLevel.State;
            taken = taken && client.Set(setting).Result;

            var read = client.GetByDeviceHandle(keyboard);
            return taken + " " + (read.PluggedInBrightness.IsOn ? "on " : "off ") + read.PluggedInBrightness.Brightness + " " + read.PluggedInBrightness.LogoEffect
                + " | " + read.OnBatteryBrightness.Brightness + " " + read.OnBatteryBrightness.LogoEffect;
        }

        /// <summary>
        /// The mouse's power settings stored, then read and sent back with only the low-battery
        /// level changed, as the slider does: "taken level sleep dock-effect".
        /// </summary>
        public string LowBatteryLevelChange(long mouse)
        {
            var client = new Ixtelin.Welbevia.Common.PowerManagementClient();
            var device = Device(mouse);
            bool stored = client.Set(new PowerManagement
            {
                Device = device, SleepModeInSeconds = 300, BlinkLedPercentage = 10,
                DockChargingEffect = DockChargingEffect.FollowCurrentLightingEffect, Color = new RzColor { Red = 0, Green = 255, Blue = 0 }
            }).Result;

            var power = client.GetByDeviceHandle(mouse);
            power.Device = device;
            power.BlinkLedPercentage = 25;
            bool taken = stored && client.Set(power).Result;

            var read = client.GetByDeviceHandle(mouse);
            return taken + " " + read.BlinkLedPercentage + " " + read.SleepModeInSeconds + " " + read.DockChargingEffect;
        }

        /// <summary>
        /// 138 WithoutStages: X changed with separate axes off sends X for both, not independent,
        /// under the active profile (the client adds a new device's first profile);
        /// "taken x y independent" as GetByDeviceHandle gives it.
        /// </summary>
        public string DpiSliderChange(long mouse)
        {
            var profiles = new Ixtelin.Welbevia.Common.ProfileControllerClient();
            var profile = profiles.GetActiveProfileByDeviceHandle(mouse) ?? profiles.Add(Device(mouse));
            var client = new Ixtelin.Welbevia.Common.DPIControllerClient();
            bool taken = client.Set(new Contract.DPILib.DPI { Device = Device(mouse), X = 1600, Y = 1600, Independent = false, Profile = profile });

            var read = client.GetByDeviceHandle(mouse).Result;
            return taken + " " + read.X + " " + read.Y + " " + read.Independent;
        }

        /// <summary>
        /// 044 LogoLightingEffectsBtn_Checked (breathing, green) and 358's effect list (static,
        /// green), each then read as the control's SetAndLoadDevice / FillEffectsList does:
        /// "taken logo-effect | taken basic-effect".
        /// </summary>
        public string LogoAndBasicEffectChange(long keyboard)
        {
            var profile = new Ixtelin.Welbevia.Common.ProfileControllerClient().GetActiveProfileByDeviceHandle(keyboard);
            var green = new RzColor { Red = 0, Green = 255, Blue = 0 };
            var logo = new Ixtelin.Welbevia.Common.LogoLightingClient();
            bool logoTaken = logo.Set(new Contract.LogoLightingEffectLib.LogoLightingEffect { Device = Device(keyboard), Profile = profile, Effect = "breathing", Colors = new List<RzColor> { green } });
            var logoRead = new Contract.LogoLightingEffectLib.LogoLightingEffect { Device = Device(keyboard), Profile = profile };
            logo.Get(ref logoRead);

            var lighting = new Ixtelin.Welbevia.Common.LightingEffectsClient();
            var basic = new Contract.BasicLightingEffectsLib.BasicLightingEffects { Device = Device(keyboard), Profile = profile };
            var effect = new Contract.BasicLightingEffectsLib.BasicLightingEffect { Effect = "static" };
            effect.Colors.Add(green);
            basic.Effects.Add(effect);
            bool basicTaken = lighting.SetBasicLightingEffect(basic);
            var basicRead = new Contract.BasicLightingEffectsLib.BasicLightingEffects { Device = Device(keyboard), Profile = profile };
            lighting.GetBasicLighting(ref basicRead);
            return logoTaken + " " + logoRead.Effect + " | " + basicTaken + " " + basicRead.Effects[0].Effect;
        }

        /// <summary>276 LoadBattery: "percentage state".</summary>
        public string BatteryRead(long mouse)
        {
            var state = new Ixtelin.Welbevia.Common.BatteryClient().GetByDeviceHandle(mouse).Result;
            return state.BatteryPercentage + " " + state.BatteryState;
        }

        /// <summary>
        /// 338 SetAndLoadDevice, then AddMat for a custom surface: added, made active (state 1)
        /// and the calibration sent back; "added taken name active|inactive" as read again.
        /// </summary>
        public string SurfaceAdded(long mouse)
        {
            var client = new Ixtelin.Welbevia.Common.SensorCalibrationClient();
            var calibration = client.GetByDeviceHandleSync(mouse);
            var surface = new Contract.SensorCalibrationLib.Surface { Id = Guid.NewGuid(), SurfaceID = Contract.SensorCalibrationLib.SurfaceID.Custom, Name = "Desk" };
            bool added = client.AddSurface(mouse, ref surface);
            calibration.ActiveSurfaceGuid = surface.Id;
            calibration.State = 1;
            bool taken = client.Set(calibration);

            var read = client.GetByDeviceHandleSync(mouse);
            var listed = read.Surfaces.Single(x => x.Id == surface.Id);
            return added + " " + taken + " " + listed.Name + " " + (read.ActiveSurfaceGuid == surface.Id ? "active" : "inactive");
        }

        /// <summary>
        /// 138 DPIStage: two stages, the second picked, sent under the active profile; then read
        /// as on load, with the limits MouseDPI reads: "taken active count active-x | min max step".
        /// </summary>
        public string DpiStagesChange(long mouse)
        {
            var profiles = new Ixtelin.Welbevia.Common.ProfileControllerClient();
            var profile = profiles.GetActiveProfileByDeviceHandle(mouse) ?? profiles.Add(Device(mouse));
            var client = new Ixtelin.Welbevia.Common.DPIStagesControllerClient();
            var stages = new Contract.DPIStagesLib.DPIStages { Device = Device(mouse), Profile = profile, Active = 1 };
            stages.Stages.Add(new Contract.DPIStagesLib.DPIStage { X = 800, Y = 800, Active = true });
            stages.Stages.Add(new Contract.DPIStagesLib.DPIStage { X = 1600, Y = 1600, Active = true });
            bool taken = client.Set(stages);

            var read = client.GetByDeviceHandle(mouse);
            var limits = new Ixtelin.Welbevia.Common.DPILimitsControllerClient().GetByDeviceHandle(mouse);
            return taken + " " + read.Active + " " + read.Stages.Count(x => x.Active) + " " + read.Stages[read.Active].X
                + " | " + limits.Minimum + " " + limits.Maximum + " " + limits.Step;
        }

        /// <summary>251 on load, then PollingRate_SelectionChanged to 500: "before taken after".</summary>
        public string PollingRateChange(long mouse)
        {
            var client = new Ixtelin.Welbevia.Common.PollingRateControllerClient();
            var before = client.GetByDeviceHandle(mouse).Result.Value;
            var profiles = new Ixtelin.Welbevia.Common.ProfileControllerClient();
            var profile = profiles.GetActiveProfileByDeviceHandle(mouse) ?? profiles.Add(Device(mouse));
            var rate = new Contract.PollingRateLib.PollingRate { Device = Device(mouse), Value = 500, Profile = profile };
            bool taken = client.Set(rate).Result;
            return before + " " + taken + " " + client.GetByDeviceHandle(mouse).Result.Value;
        }

        /// <summary>
        /// 211 OnLoad, then updateBackend with "Toggle ON" and Alt+Tab checked: "state-on-load
        /// taken state alt-tab windows-key" as read again.
        /// </summary>
        public string GamingModeChange(long keyboard)
        {
            var client = new Ixtelin.Welbevia.Common.GamingModeControllerClient();
            var gamingMode = client.GetByDeviceHandle(keyboard);
            var before = gamingMode.State;
            gamingMode.DisableAltTabState = 1;
            gamingMode.DisableWindowsKeyState = 0;
            gamingMode.State = Contract.GamingModeLib.GamingModeState.On;
            gamingMode.Profile = new Ixtelin.Welbevia.Common.ProfileControllerClient().GetActiveProfileByDeviceHandle(keyboard);
            bool taken = client.Set(gamingMode).Result;

            var read = client.GetByDeviceHandle(keyboard);
            return before + " " + taken + " " + read.State + " " + read.DisableAltTabState + " " + read.DisableWindowsKeyState;
        }

        /// <summary>
        /// 238 SetAndLoadDevice (the device's shipped setting), UpdateIndicator with the mouse's
        /// indicator checked and the mat's not, then SetAndLoadDevice again: "mat green | taken
        /// mouse mat r,g,b".
        /// </summary>
        public string PowerIndicatorChange(long mouse)
        {
            var client = new Ixtelin.Welbevia.Common.PowerIndicatorClient();
            var shipped = client.GetByDeviceHandle(mouse).Result;
            var indicator = new Contract.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicator
            {
                Device = Device(mouse), Color = new RzColor { Red = 0, Green = 128, Blue = 255, Alpha = 255 }, MouseIndicatorState = 1, MatIndicatorState = 0
            };
            bool taken = client.Set(indicator).Result;

            var read = client.GetByDeviceHandle(mouse).Result;
            return shipped.MatIndicatorState + " " + shipped.Color.Green + " | " + taken + " " + read.MouseIndicatorState + " " + read.MatIndicatorState + " " + read.Color.Red + "," + read.Color.Green + "," + read.Color.Blue;
        }

        /// <summary>
        /// 268 on load (Dolby state, equalizer preset), then the write with Dolby on and the movie
        /// preset: "dolby preset | dolby-taken preset-taken dolby preset" as read again.
        /// </summary>
        public string AudioEnhancementChange(long headset)
        {
            var dolbyClient = new Ixtelin.Welbevia.Common.AudioDolbySpeakerClient();
            var equalizerClient = new Ixtelin.Welbevia.Common.EqualizerClient();
            var before = dolbyClient.GetByDeviceHandle(headset).Result.State + " " + equalizerClient.GetByDeviceHandle(headset).Result.Mode;

            var equalizer = equalizerClient.GetByDeviceHandle(headset).Result;
            equalizer.Mode = "movie";
            equalizer.Device = Device(headset);
            bool dolbyTaken = dolbyClient.Set(new Contract.Audio.DolbySpeakerLib.DolbySpeaker { Device = Device(headset), State = 1 }).Result;
            bool equalizerTaken = equalizerClient.Set(equalizer).Result;

            return before + " | " + dolbyTaken + " " + equalizerTaken + " " + dolbyClient.GetByDeviceHandle(headset).Result.State
                + " " + equalizerClient.GetByDeviceHandle(headset).Result.Mode;
        }

        /// <summary>
        /// 185 DisplayCheckBox_Click (checked) with idle on at 300 s, under the keyboard's active
        /// profile: "taken display idle idle-value" as read again.
        /// </summary>
        public string IdleLightingChange(long keyboard)
        {
            var client = new Ixtelin.Welbevia.Common.LedPowerSettingsClient();
            var settings = new Contract.LedPowerSettingsLib.LedPowerSettings { Device = Device(keyboard), IdleState = 1, IdleStateValue = 300, DisplayState = 1 };
            settings.Profile = new Ixtelin.Welbevia.Common.ProfileControllerClient().GetActiveProfileByDeviceHandle(keyboard);
            bool taken = client.Set(settings).Result;

            var read = client.GetByDeviceHandle(keyboard).Result;
            return taken + " " + read.DisplayState + " " + read.IdleState + " " + read.IdleStateValue;
        }
    }
}
