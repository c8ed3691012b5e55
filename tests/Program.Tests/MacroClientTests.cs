using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.DeviceDetection;
using Common.ForegroundWindowHandlerLib;
using Common.Host;
using Common.Internal;
using Common.MacroLib;
using Common.OTFMacoRecorderLib;
using Common.Storage;
using Common.TextBlockHandlerLib;
using Contract.Central;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using DeviceSimulator;
using Microsoft.Owin.Hosting;
using SimpleInjector;
using SimpleInjector.Packaging;
using Welbevia.Host;
using Welbevia.Macros.Common.Clients;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Plugins.Macro;
using Welbevia.Macros.Plugins.Macro.EventViewModels;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The macro module (056 editor and key binds, its clients) against the host started in
    /// process. The host and the UI each run in an app domain of their own, as in two processes:
    /// the UI's clients read App.config's "uri" once per process, and the host's Web API must not
    /// see the UI's WPF assemblies.
    /// </summary>
    [Collection("Lighting engine")]
    public class MacroClientTests
    {
        // The editor saves a macro's events (a key press and its release around a text) and,
        // opened again, reads them back with the press and release linked as one pair.
        [Fact]
        public void TheEditorSavesEventsAndReadsThemBackWithPressAndReleaseLinked()
        {
            Assert.Equal("Keystroke 20,Text 0,Keystroke 5 linked 2-0 gg", MacroHost.Run((host, ui) => ui.EditorRoundTrip()));
        }

        // The macro screen binds a device key to the macro: the service holds the key as the macro
        // played once, and the macro's key binds list it.
        [Fact]
        public void AMacroAssignedToADeviceKeyIsStoredAndListed()
        {
            Assert.Equal("Macro this macro Once, 1 key bind", MacroHost.Run((host, ui) => ui.MacroBoundToKey(host.Keyboard())));
        }

        // A D-pad button of a device stored as plain mappings, bound to the macro, is listed with
        // its default so it can be reset.
        [Fact]
        public void ADPadButtonBoundToTheMacroIsListed()
        {
            Assert.Equal("1 key bind", MacroHost.Run((host, ui) => ui.DPadBoundToMacro(host.Keyboard())));
        }
    }

    /// <summary>
    /// The host with the mappings and macro parts (as MappingsTests joins them) and the simulated
    /// keyboard and mouse, signed in, each device with one profile, serving at the test's address.
    /// </summary>
    public class MacroHost : MarshalByRefObject
    {
        private class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // What the host leaves to the UI and the OS.
        private class Desktop : ITextBlockEventImpl, IGetForegroundWindowImpl, IOTFMacroRecorderImpl, IProcessExtensions
        {
            public void SendText(string text) { }
            public void GetForegroundWindowRect() { }
            public void StartOTFMacro(Device device) { }
            public void StopOTFMacro(Device device) { }
            public void CancelOTFMacro(Device device) { }
            public bool StartProcessAsCurrentUser(string appPath, string cmdLine = null, string workDir = null, bool visible = true) => true;
            public string LoggedInUser() => "tester";
        }

        // The macros the device side holds (no device plug-in in the repo has a macro resolver).
        private class DeviceMacros : IDeviceMacroResolver
        {
            private readonly Dictionary<Guid, Macro> held = new Dictionary<Guid, Macro>();
            public bool Add(Macro item) { held[item.Guid] = item; return true; }
            public bool Delete(Macro item) => held.Remove(item.Guid);
            public bool DeleteAll() { held.Clear(); return true; }
            public bool Get(ref Macro item) => held.TryGetValue(item.Guid, out item);
            public bool GetNameId(ref Macro item) => Get(ref item);
            public bool Get(int index, ref Macro item) { item = held.Values.ElementAt(index); return true; }
            public bool GetNameId(int index, ref Macro item) => Get(index, ref item);
            public bool Set(Macro item) { held[item.Guid] = item; return true; }
            public bool Rename(Macro item) => Set(item);
            public int NumMacros() => held.Count;
            public Macro ImportMacro(string path) => null;
            public List<Macro> ImportSynapse2Macro(string path) => new List<Macro>();
            public bool ExportMacro(Guid guid, string path) => false;
            public bool SetMacroShortcut(MacroShortcut item) => false;
            public bool GetMacroShortcut(ref MacroShortcut item) => false;
            public bool GetNewName(ref string name) => false;
        }

        private Container container;
        private IDisposable app;
        private readonly List<string> written = new List<string>();

        /// <summary>
        /// Starts the host and the UI in app domains of their own, runs a job of the UI and stops
        /// the host, removing what it stored.
        /// </summary>
        public static string Run(Func<MacroHost, MacroUi, string> job) => Run<MacroUi>(job);

        /// <summary>As Run, with another UI's classes in the UI's domain.</summary>
        public static string Run<TUi>(Func<MacroHost, TUi, string> job) where TUi : MarshalByRefObject
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MacroClientTests-" + Guid.NewGuid().ToString("N"))).FullName;
            string uri = "http://127.0.0.1:" + ClientTests.FreePort();
            var config = ClientTests.ClientConfig(root, uri);

            // The domains stay loaded (unloading one that served HTTP is not reliable under Mono).
            var host = ClientTests.InDomain<MacroHost>(config, "host");
            var ui = ClientTests.InDomain<TUi>(config, "ui");
            try
            {
                host.Start(uri, root);
                return job(host, ui);
            }
            finally
            {
                host.Stop();
                Directory.Delete(root, true);
            }
        }

        public void Start(string uri, string root)
        {
            // The macro module is installed: its installer's key in HKLM, which Mono keeps in files
            // under MONO_REGISTRY_PATH, read once per app domain. Without it the mappings checker
            // puts every key bound to a macro back to its default.
            var registry = Path.Combine(root, "Registry");
            var key = Directory.CreateDirectory(Path.Combine(registry, "LocalMachine", "software", "ixtelin", "welbevia", "ixtelinmacro")).FullName;
            File.WriteAllText(Path.Combine(key, "values.xml"), "<values></values>");
            var machine = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            try { Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE")?.Dispose(); }
            finally { Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", machine); }

            container = BootStrapper.Instance.Container;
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
                typeof(Common.BrisaRia.Updates.BrisaRiaUpdatesPackage).Assembly,
                typeof(StoragePackage).Assembly,
                typeof(Common.Storage.Basic.BasicStoragePackage).Assembly,
                typeof(Common.GlobalAppSettingsLib.GlobalAppSettingsManagerPackage).Assembly,
                typeof(Common.LightingLib.LightingPackage).Assembly,
                typeof(Resolver.Storage.Lighting.LightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.BasicLighting.BasicLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LogoLighting.LogoLightingDataResolverPackage).Assembly,
                typeof(Common.LightPacSwitchHandlerLib.LightPacEventHandlerPackage).Assembly,
                typeof(Common.ProfileEventHandlerLib.ProfileEventHandlerPackage).Assembly,
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.LinkedGameLib.LinkedGamesResolverPackage).Assembly,
                typeof(Resolver.Storage.GamingModeLib.GamingModeDataResolverPackage).Assembly,
                typeof(Common.GameManager.GameManagerPackage).Assembly,
                typeof(Resolver.Storage.UISettingsLib.UISettingsDataResolverPackage).Assembly,
                typeof(Configurator.Charlotte.CharlottePackage).Assembly,
                typeof(Controller.ProfileLib.ProfileControllerPackage).Assembly,
                typeof(Common.InterDeviceHandlerLib.InterDeviceHandlerPackage).Assembly,
                typeof(Common.PowerSettingsHandlerLib.PowerSettingsHandlerPackage).Assembly,
                typeof(Common.DisplaySettingHandlerLib.DisplaySettingHandlerPackage).Assembly,
                typeof(Hub.ApplicationEvents.ApplicationEventsHubPackage).Assembly,
                typeof(Common.OnScreenDisplayLib.OnScreenDisplayPackage).Assembly,
                typeof(Common.ChromaSDKLib.ChromaSDKPackage).Assembly,
                typeof(Common.ChromaSDKWrapperLib.ChromaSDKWrapperPackage).Assembly,
                typeof(Resolver.CLightingPackage).Assembly,
                typeof(ChromaEngine.LightingEnginePackage).Assembly,
                typeof(ForegroundWindowHandlerPackage).Assembly,
                typeof(Common.MappingsLib.MappingsPackage).Assembly,
                typeof(Controller.MappingsLib.MappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.MappingsLib.MappingsDataResolverPackage).Assembly,
                typeof(Controller.DefaultMappingsLib.DefaultMappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.DefaultMappingsLib.DefaultMappingsPackage).Assembly,
                typeof(Controller.MappingStateLib.MappingStateController).Assembly,
                typeof(Controller.KeymappingsLib.KeymappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.KeymappingsLib.KeymappingsDataResolverPackage).Assembly,
                typeof(Common.SwitchKeymapHandlerLib.SwitchKeymapHandlerPackage).Assembly,
                typeof(Common.TextBlockHandlerLib.TextBlockHandlerPackage).Assembly,
                typeof(Common.ApplicationLauncherLib.ApplicationLauncherPackage).Assembly,
                typeof(Common.WindowsCommandHandlerLib.WindowsCommandHandlerPackage).Assembly,
                typeof(Common.GlobalShortcutsLib.GlobalShortcutsPackage).Assembly,
                typeof(Resolver.Storage.GlobalShortcutsLib.GlobalShortcutsResolverPackage).Assembly,
                typeof(Controller.GlobalShortcutsLib.GlobalShortcutsController).Assembly,
                typeof(MacroManagerPackage).Assembly,
                typeof(Resolver.Storage.MacroLib.MacroResolverPackage).Assembly,
                typeof(Common.BigData.BigDataPackage).Assembly,
                typeof(Controller.MacroLib.MacroControllerPackage).Assembly,
                typeof(Common.KeyboardKeysLib.KeyboardKeysPackage).Assembly,
                typeof(Common.ImportExport.ImportExportPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.RegisterSingleton<IDeviceMacroResolver>(new DeviceMacros());
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            var desktop = new Desktop();
            container.RegisterSingleton<IProcessExtensions>(desktop);
            container.RegisterSingleton<ITextBlockEventImpl>(desktop);
            container.RegisterSingleton<IGetForegroundWindowImpl>(desktop);
            container.RegisterSingleton<IOTFMacroRecorderImpl>(desktop);
            // Mono shares assemblies between app domains: the Web API must skip the UI's WPF types.
            container.RegisterSingleton<System.Web.Http.Dispatcher.IHttpControllerTypeResolver>(new WindowsHostSide.LoadableControllerTypes());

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
            // The keyboard's plug-in ships Esc as a key; each device starts with empty storage and
            // one profile, as after the user adds one.
            ShipEscDefaults(Connected(SimulatedDevice.CharlotteKeyboard.Handle));
            foreach (var device in new[] { Connected(SimulatedDevice.CharlotteKeyboard.Handle), Connected(SimulatedDevice.Mouse.Handle) })
            {
                var folder = Path.Combine(((OfflineAccounts)accounts).SettingsRoot, container.GetInstance<Utility>().GetDeviceStoragePath(device));
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                written.Add(folder);
                container.GetInstance<Controller.ProfileLib.ProfileController>().Post(device);
            }
            app = WebApp.Start<Startup>(uri);
        }

        public void Stop()
        {
            app?.Dispose();
            foreach (var path in written)
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else if (File.Exists(path)) File.Delete(path);
            }
        }

        /// <summary>The simulated keyboard.</summary>
        public Device Keyboard() => Connected(SimulatedDevice.CharlotteKeyboard.Handle);

        // The device's default mappings and the mappings a new profile starts with: Esc as a key.
        private void ShipEscDefaults(Device device)
        {
            var defaults = new DefaultMappings { Device = device };
            defaults.MappingList.Add(MacroUi.EscKey(MappingGroup.Keyboard));
            Ship(defaults);
            var mappings = new Mappings { Device = device };
            mappings.MappingList.Add(MacroUi.EscKey(MappingGroup.Keyboard));
            Ship(mappings);
        }

        private void Ship<T>(T defaults) where T : IFeature
        {
            var file = container.GetInstance<Utility>().GetDefaultFilePath(defaults) + ".xml";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            written.Add(file);
            using (var stream = File.Create(file))
                new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(stream, defaults);
        }

        private Device Connected(long handle)
        {
            return container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == handle).Device;
        }
    }

    /// <summary>The UI side: the macro module's own classes, reaching the host over HTTP.</summary>
    public class MacroUi : MarshalByRefObject
    {
        /// <summary>
        /// A macro added as the macro list adds one; the editor's model given a key press, a text
        /// and the key's release, saved and opened anew: "Type delay,..." of what it reads back,
        /// the indexes of the linked pair and the text.
        /// </summary>
        public string EditorRoundTrip()
        {
            var guid = Guid.NewGuid();
            Require(new Ixtelin.Welbevia.Common.MacroClient().Add(new Macro { Guid = guid, Name = "Combo" }), "the macro was not added");

            var editor = new MacroModel(guid, "Combo");
            var press = new KeystrokeViewModel((int)ButtonAction.Press) { Delay = 20 };
            var release = new KeystrokeViewModel((int)ButtonAction.Release) { Delay = 5 };
            press.LinkedViewModel = release;
            release.LinkedViewModel = press;
            press.Key = 0x1E;
            editor.MacroEvents.Add(press);
            editor.MacroEvents.Add(new TextViewModel { Text = "gg" });
            editor.MacroEvents.Add(release);
            editor.Save();

            var reopened = new MacroModel(guid, "Combo");
            reopened.FetchData();
            var events = reopened.MacroEvents.ToList();
            return string.Join(",", events.Select(e => e.Type + " " + e.Delay)) +
                " linked " + events.IndexOf(events[0].LinkedViewModel) + "-" + events.IndexOf(events[2].LinkedViewModel) +
                " " + ((TextViewModel)events[1]).Text;
        }

        /// <summary>
        /// The macro customize screen (351) binds the keyboard's Esc to a macro: it reads the
        /// device's mappings, makes the key's one the macro played once and stores the list.
        /// "group macro playback" of Esc as the service then holds it, and the macro's key binds.
        /// </summary>
        public string MacroBoundToKey(Device keyboard)
        {
            var guid = Guid.NewGuid();
            Require(new Ixtelin.Welbevia.Common.MacroClient().Add(new Macro { Guid = guid, Name = "Combo" }), "the macro was not added");

            var client = new Ixtelin.Welbevia.Common.MappingClient();
            var mappings = client.GetByDeviceHandle(keyboard.Handle);
            var esc = mappings.MappingList.Single(m => m.KeyInput.HID_Id == 0x29);
            esc.IsDefault = false;
            esc.MappingGroup = MappingGroup.Macro;
            esc.MacroGroup = new MacroGroup { Id = guid, MacroPlaybackOption = MacroPlaybackOption.Once };
            Require(client.Set(mappings), "the binding was not stored");

            var stored = client.GetByDeviceHandle(keyboard.Handle).MappingList.Single(m => m.KeyInput.HID_Id == 0x29);
            return stored.MappingGroup + (stored.MacroGroup.Id == guid ? " this macro " : " another macro ") + stored.MacroGroup.MacroPlaybackOption +
                ", " + new KeyBindsViewModel { Guid = guid }.KeyBindsItems.Count + " key bind";
        }

        /// <summary>
        /// The key binds of a macro bound to D-pad up in a device's mappings, whose default is a
        /// key: how many rows they list.
        /// </summary>
        public string DPadBoundToMacro(Device device)
        {
            var guid = Guid.NewGuid();
            var mappings = new Mappings { Device = device };
            mappings.MappingList.Add(new Mapping { InputType = InputType.DPADInput, DPADInput = DPADInput.BUTTON_UP, MappingGroup = MappingGroup.Macro, MacroGroup = new MacroGroup { Id = guid } });
            var defaults = new Mappings { Device = device };
            defaults.MappingList.Add(new Mapping { IsDefault = true, InputType = InputType.DPADInput, DPADInput = DPADInput.BUTTON_UP, MappingGroup = MappingGroup.Keyboard });
            var model = new Welbevia.Macros.Plugins.Macro.EventModels.KeyBindsModel
            {
                Guid = guid,
                MappingsList = new List<Mappings> { mappings },
                KeymappingsList = new List<Contract.KeymappingsLib.Keymappings>(),
                DefaultMappingList = new Dictionary<long, Mappings> { [device.Handle] = defaults },
            };
            model.FetchData();
            return model.KeyBindsItems.Count + " key bind";
        }

        internal static Mapping EscKey(MappingGroup group)
        {
            return new Mapping
            {
                IsDefault = group == MappingGroup.Keyboard,
                InputType = InputType.KeyInput,
                KeyInput = new KeyInput { HID_Page = 7, HID_Id = 0x29 },
                MappingGroup = group,
            };
        }

        // An assertion inside the UI's domain: a failure must cross back to the test's domain.
        private static void Require(bool condition, string failure)
        {
            if (!condition)
                throw new InvalidOperationException(failure);
        }
    }
}
