/*
 * Exercises the mappings, keymap, macro, mapping-state, global shortcut and import/export parts of
 * the service from end to end. Each test builds a SimpleInjector container the way the host does,
 * with a simulated keyboard and mouse, a signed-in offline account, and in-memory recorders for
 * typed text, started processes and device-held macros. The constructor wipes each device's
 * storage folder and posts one profile, so every test starts with one fresh profile per device.
 * Tests call the Web API controllers and unwrap their results through Ok and Error, and some build
 * a second container with Host over the same storage to check what survives a restart. Every path
 * written under the temp folder, the defaults folder or device storage is recorded in _cleanup,
 * and Dispose deletes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Results;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.ForegroundWindowHandlerLib;
using Common.GlobalShortcutsLib;
using Common.Host;
using Common.Internal;
using Common.MacroLib;
using Common.MappingsLib;
using Common.OTFMacoRecorderLib;
using Common.Storage;
using Common.Storage.Basic;
using Common.TextBlockHandlerLib;
using Contract.Central;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Contract.GlobalShortcutsLib;
using Contract.ImportExport;
using Contract.KeymappingsLib;
using Contract.MacroLib;
using Contract.MappingStateLib;
using Contract.MappingsLib;
using Controller.DefaultMappingsLib;
using Controller.GlobalShortcutsLib;
using Controller.KeymappingsLib;
using Controller.MacroLib;
using Controller.MappingStateLib;
using Controller.MappingsLib;
using DeviceSimulator;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Storage and the global app settings are process-wide, so these tests run in the lighting
    // tests' collection, one after another.
    [Collection("Lighting engine")]
    public class MappingsTests : IDisposable
    {
        /// <summary>
        /// Returns an empty array on every read, so the dummy device manager adds no devices beside
        /// the simulated ones that Connected looks up by handle.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // What the host leaves to the UI and the OS: the text typed for a text block, the
        // processes started for a command or a launch.
        class UiAndProcesses : ITextBlockEventImpl, IGetForegroundWindowImpl, IOTFMacroRecorderImpl, IProcessExtensions
        {
            /// <summary>
            /// Every string passed to SendText, in call order; a test compares this list with what
            /// a text block button should type.
            /// </summary>
            public readonly List<string> Texts = new List<string>();
            /// <summary>
            /// Each entry is the app path and the command line joined by one space; a null cmdLine
            /// leaves a trailing space, because concatenating null adds nothing.
            /// </summary>
            public readonly List<string> Started = new List<string>();
            public void SendText(string text) => Texts.Add(text);
            /// <summary>
            /// This member and the three OTF recorder members below do nothing; the interfaces only
            /// need to be satisfied for the container to build.
            /// </summary>
            public void GetForegroundWindowRect() { }
            public void StartOTFMacro(Device device) { }
            public void StopOTFMacro(Device device) { }
            public void CancelOTFMacro(Device device) { }
            /// <summary>
            /// Records the request and reports success without starting anything; workDir and
            /// visible are ignored.
            /// </summary>
            public bool StartProcessAsCurrentUser(string appPath, string cmdLine = null, string workDir = null, bool visible = true)
            {
                Started.Add(appPath + " " + cmdLine);
                return true;
            }
            /// <summary>
            /// A fixed user name for any caller asking who is logged in.
            /// </summary>
            public string LoggedInUser() => "tester";
        }

        // The macros the device side holds (no device plug-in in the repo has a macro resolver).
        class DeviceMacros : IDeviceMacroResolver
        {
            /// <summary>
            /// Keyed by macro Guid, so adding or setting a Guid that is already held replaces that
            /// entry instead of adding a second one.
            /// </summary>
            public readonly Dictionary<Guid, Macro> Held = new Dictionary<Guid, Macro>();
            public bool Add(Macro item) { Held[item.Guid] = item; return true; }
            public bool Delete(Macro item) => Held.Remove(item.Guid);
            public bool DeleteAll() { Held.Clear(); return true; }
            /// <summary>
            /// When the Guid is held, item is replaced by the held macro; when it is not,
            /// TryGetValue sets item to null and the call returns false.
            /// </summary>
            public bool Get(ref Macro item) => Held.TryGetValue(item.Guid, out item);
            public bool GetNameId(ref Macro item) => Get(ref item);
            /// <summary>
            /// Indexes follow the dictionary's enumeration order; an index at or past NumMacros
            /// makes ElementAt throw ArgumentOutOfRangeException.
            /// </summary>
            public bool Get(int index, ref Macro item) { item = Held.Values.ElementAt(index); return true; }
            public bool GetNameId(int index, ref Macro item) => Get(index, ref item);
            public bool Set(Macro item) { Held[item.Guid] = item; return true; }
            public bool Rename(Macro item) => Set(item);
            public int NumMacros() => Held.Count;
            /// <summary>
            /// Import, export, shortcut and new-name requests get null, an empty list or false;
            /// nothing is kept for them here.
            /// </summary>
            public Macro ImportMacro(string path) => null;
            public List<Macro> ImportSynapse2Macro(string path) => new List<Macro>();
            public bool ExportMacro(Guid guid, string path) => false;
            public bool SetMacroShortcut(MacroShortcut item) => false;
            public bool GetMacroShortcut(ref MacroShortcut item) => false;
            public bool GetNewName(ref string name) => false;
        }

        /// <summary>
        /// A handle that no simulated device has; the controllers answer it with their 'instance is
        /// null' errors, which the tests compare word for word.
        /// </summary>
        const long Unknown = 0x7777;
        /// <summary>
        /// Registered as the ITextLogger of every container Host builds, so a restarted host logs
        /// into the same list as the first one.
        /// </summary>
        readonly ListLogger _logger = new ListLogger();
        /// <summary>
        /// Shared by every container Host builds, so a restarted host records into the same Texts
        /// and Started lists.
        /// </summary>
        readonly UiAndProcesses _ui = new UiAndProcesses();
        /// <summary>
        /// Registered as the device macro resolver in every host; tests read Held to see which
        /// macros reached the device side.
        /// </summary>
        readonly DeviceMacros _deviceMacros = new DeviceMacros();
        /// <summary>
        /// The first host, built in the constructor; calling Host again makes a second container
        /// but leaves this one in place.
        /// </summary>
        readonly Container _container;
        /// <summary>
        /// A new folder for each test instance, so no two runs share scratch files; File_ puts
        /// every scratch path under it.
        /// </summary>
        readonly string _temp = Path.Combine(Path.GetTempPath(), "mappings-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Dispose walks this list in insertion order; an entry may be a folder or a file.
        /// </summary>
        readonly List<string> _cleanup = new List<string>();

        // The mappings, keymap, macro and import/export side of the service as the host joins it:
        // the packages of these parts, the device, storage, account, profile and lighting parts they
        // stand on, the device stand-in, and what the host registers itself.
        public MappingsTests()
        {
            // The temp folder is listed first, so Dispose removes it together with everything
            // File_ placed inside it.
            Directory.CreateDirectory(_temp);
            _cleanup.Add(_temp);
            // Builds the host, which detects the simulated devices and signs in, before Keyboard
            // and Mouse can be looked up.
            _container = Host();
            // Each device starts with empty storage and one profile, as after the user adds one.
            foreach (var device in new[] { Keyboard, Mouse })
            {
                // The device's storage folder under the offline account's settings root; the cast
                // holds only while the offline accounts package supplies IAccounts.
                var folder = Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot,
                    _container.GetInstance<Utility>().GetDeviceStoragePath(device));
                // Deleting it first removes whatever earlier runs left, so each test sees a device
                // with no saved profiles or mappings.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                // Listed for cleanup, so the folder and everything the test writes into it is gone
                // after the test.
                _cleanup.Add(folder);
                // Posting one profile gives the device the single profile that later steps rely
                // on, for example where GetProfiles is read with Single.
                Assert.IsType<System.Web.Http.Results.OkNegotiatedContentResult<Profile>>(_container.GetInstance<Controller.ProfileLib.ProfileController>().Post(device));
            }
        }

        // The host as it starts: its container, the devices detected, the user signed in (a
        // second call is the host started again over the same storage).
        Container Host()
        {
            // A new container on each call; containers made here share only the objects held in
            // this class's fields and the files on disk.
            var container = new Container();
            // The logger instance is passed in rather than created by the container, so every host
            // writes to the same ListLogger.
            container.RegisterSingleton<ITextLogger>(_logger);
            // RegisterPackages runs every package found in these assemblies; besides the mapping
            // parts, the list brings in the device, storage, account, profile and lighting layers
            // those parts resolve through.
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceCallbacksPackage).Assembly,
                typeof(Common.Configurator.ConfiguratorPackage).Assembly,
                typeof(Hub.DeviceEvents.DeviceEventsHubPackage).Assembly,
                typeof(Configurator.NoDevice.NoDevicePackage).Assembly,
                typeof(DeviceSimulatorPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly,
                typeof(Common.BrisaRia.Updates.BrisaRiaUpdatesPackage).Assembly,
                typeof(StoragePackage).Assembly,
                typeof(BasicStoragePackage).Assembly,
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
                // The parts of these jobs.
                typeof(MappingsPackage).Assembly,
                typeof(MappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.MappingsLib.MappingsDataResolverPackage).Assembly,
                typeof(DefaultMappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.DefaultMappingsLib.DefaultMappingsPackage).Assembly,
                typeof(MappingStateController).Assembly,
                typeof(KeymappingsControllerPackage).Assembly,
                typeof(Resolver.Storage.KeymappingsLib.KeymappingsDataResolverPackage).Assembly,
                typeof(Common.SwitchKeymapHandlerLib.SwitchKeymapHandlerPackage).Assembly,
                typeof(Common.TextBlockHandlerLib.TextBlockHandlerPackage).Assembly,
                typeof(Common.ApplicationLauncherLib.ApplicationLauncherPackage).Assembly,
                typeof(Common.WindowsCommandHandlerLib.WindowsCommandHandlerPackage).Assembly,
                typeof(GlobalShortcutsPackage).Assembly,
                typeof(Resolver.Storage.GlobalShortcutsLib.GlobalShortcutsResolverPackage).Assembly,
                typeof(GlobalShortcutsController).Assembly,
                typeof(MacroManagerPackage).Assembly,
                typeof(Resolver.Storage.MacroLib.MacroResolverPackage).Assembly,
                typeof(Common.BigData.BigDataPackage).Assembly,
                typeof(MacroControllerPackage).Assembly,
                typeof(Common.KeyboardKeysLib.KeyboardKeysPackage).Assembly,
                typeof(Common.ImportExport.ImportExportPackage).Assembly,
            });
            // One singleton registration backs both interfaces, so ISystemStatus and ISystemEvents
            // resolve to the same SystemEventsHandler object.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            // The device macro resolver is the _deviceMacros field, so macros the macro manager
            // sends to the device show up in its Held dictionary.
            container.RegisterSingleton<IDeviceMacroResolver>(_deviceMacros);
            // Lets the lines after it replace any registration the packages already made for the
            // same service; without this, SimpleInjector throws when a service is registered
            // twice.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            // The same UiAndProcesses object serves all four interfaces, so text and processes
            // from any handler land in _ui.
            container.RegisterSingleton<IProcessExtensions>(_ui);
            container.RegisterSingleton<ITextBlockEventImpl>(_ui);
            container.RegisterSingleton<IGetForegroundWindowImpl>(_ui);
            container.RegisterSingleton<IOTFMacroRecorderImpl>(_ui);

            // As the host does, Verify creates every singleton (the button handlers among them).
            container.Verify();
            // Device detection is resolved ahead of SignIn; keep this order when adding start-up
            // steps, because the sign-in events are raised after the devices are detected.
            container.GetInstance<IDeviceDetection>();
            SignIn(container);
            return container;
        }

        /// <summary>
        /// Removes every recorded path, whether folder or file; a path that is already gone, such
        /// as a file inside the deleted temp folder, is skipped.
        /// </summary>
        public void Dispose()
        {
            foreach (var path in _cleanup)
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else if (File.Exists(path)) File.Delete(path);
            }
        }

        // The account service signs in and then loads the user's settings; the offline stand-in
        // signs in without announcing the load, so the test announces it as the service does.
        static void SignIn(Container container)
        {
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            // Both events are raised, the pre-load one first and then the completed one, each with
            // ACCOUNT as the reason.
            foreach (var name in new[] { nameof(IAccounts.OnPreLoadUserSettings), nameof(IAccounts.OnCompletedPreLoadUserSettings) })
            {
                // The events are read through their non-public backing fields because code outside
                // the declaring class can only subscribe to an event, not raise it; a null field,
                // meaning nobody subscribed, is skipped by the ?. call.
                var field = accounts.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                (field.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            }
        }

        /// <summary>
        /// Finds the device by handle in the connected list; Single throws when no device or more
        /// than one has that handle, so a missing simulated device fails the test at this point.
        /// </summary>
        Device Connected(long handle) => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == handle).Device;
        /// <summary>
        /// Each read does a fresh lookup and returns the Device as the connected list holds it at
        /// that moment.
        /// </summary>
        Device Keyboard => Connected(SimulatedDevice.CharlotteKeyboard.Handle);
        Device Mouse => Connected(SimulatedDevice.Mouse.Handle);

        /// <summary>
        /// Returns a path under the test's temp folder and lists it for cleanup; nothing is created
        /// here, so the caller makes the file or folder.
        /// </summary>
        string File_(string name)
        {
            var path = Path.Combine(_temp, name);
            _cleanup.Add(path);
            return path;
        }

        // The defaults file a device plug-in ships for a feature of its device.
        void ShipDefaults<T>(T defaults) where T : IFeature
        {
            // The defaults path comes from Utility for this feature, with .xml appended; the
            // folder is created first because File.Create fails when the directory is missing.
            var file = _container.GetInstance<Utility>().GetDefaultFilePath(defaults) + ".xml";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            _cleanup.Add(file);
            // The serializer is built for T, the concrete feature type passed in, and File.Create
            // overwrites any file already at that path.
            using (var stream = File.Create(file))
                new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(stream, defaults);
        }

        // The keyboard's default mappings: one key, Esc, kept as it is.
        void ShipDefaultMappings(Device device)
        {
            var defaults = new DefaultMappings { Device = device };
            // The only mapping is EscKey in the Keyboard group, the one group for which EscKey
            // sets IsDefault.
            defaults.MappingList.Add(EscKey(MappingGroup.Keyboard));
            ShipDefaults(defaults);
        }

        static Mapping EscKey(MappingGroup group)
        {
            // IsDefault is true only for the Keyboard group; every other group gives a non-default
            // mapping on the same key, HID page 7 and id 0x29, to which tests then attach a text
            // block, launch or macro group.
            return new Mapping
            {
                IsDefault = group == MappingGroup.Keyboard,
                InputType = InputType.KeyInput,
                KeyInput = new KeyInput { HID_Page = 7, HID_Id = 0x29 },
                MappingGroup = group,
            };
        }

        static T Ok<T>(IHttpActionResult result)
        {
            // The controllers report failure as a string-content result, so its text becomes the
            // assertion message; after that, the result must be an OK result carrying T, and its
            // content is returned.
            Assert.False(result is NegotiatedContentResult<string>, (result as NegotiatedContentResult<string>)?.Content);
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        static string Error(IHttpActionResult result)
        {
            // Requires a string-content result with status 500 and returns its message; tests
            // compare that message exactly, so any change to a controller's wording breaks them.
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        // 244/062: mappings put on the keyboard are stored, so the host started again reads them
        // back by handle, by feature and in getall.
        [Fact]
        public void MappingsPutAreReadBackAfterARestartAndAnUnknownHandleIsAnError()
        {
            var keyboard = Keyboard;
            // Shipped before anything is put, so the device has a defaults file whenever its
            // mappings are written or read.
            ShipDefaultMappings(keyboard);
            var text = EscKey(MappingGroup.TextBlock);
            text.TextBlockGroup = new TextBlockGroup { Id = Guid.NewGuid(), Text = "gg" };
            var put = new Mappings { Device = keyboard };
            put.MappingList.Add(text);
            Assert.True(Ok<bool>(_container.GetInstance<MappingsController>().Put(put)));

            // A second container over the same storage; finding the text block here shows it was
            // written to disk and not only held by the first host's singletons.
            var controller = Host().GetInstance<MappingsController>();
            // The same data is read three ways: Get by handle, PostGetMappings by device, and
            // GetAll across devices; each must return the 'gg' text block.
            Assert.Equal("gg", Ok<Mappings>(controller.Get(keyboard.Handle)).MappingList.Single(x => x.MappingGroup == MappingGroup.TextBlock).TextBlockGroup.Text);
            Assert.Equal("gg", Ok<Mappings>(controller.PostGetMappings(new Mappings { Device = keyboard })).MappingList.Single(x => x.MappingGroup == MappingGroup.TextBlock).TextBlockGroup.Text);
            Assert.Contains(Ok<List<Mappings>>(controller.GetAll()), m => m.MappingList.Any(x => x.TextBlockGroup?.Text == "gg"));
            Assert.Equal("MappingsController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        // A mapping the checker resets takes a copy of the default: changing it afterwards leaves
        // the defaults as they were.
        [Fact]
        public void AResetMappingIsACopyOfItsDefault()
        {
            // The defaults hold a Keyboard-group Esc mapping, and the list to check holds a
            // Macro-group Esc mapping on the same key with a macro id.
            var defaults = new List<Mapping> { EscKey(MappingGroup.Keyboard) };
            var mappings = new List<Mapping> { EscKey(MappingGroup.Macro) };
            mappings[0].MacroGroup = new MacroGroup { Id = Guid.NewGuid() };

            // ValidateMappings returns false, and mappings is passed by ref, so the list may come
            // back changed.
            Assert.False(_container.GetInstance<IMappingsChecker>().ValidateMappings(Keyboard, ref mappings, defaults));
            // Changing the returned mapping is the probe: if the checker had put defaults[0]
            // itself into the list, defaults[0] would now read Disable.
            mappings[0].MappingGroup = MappingGroup.Disable;
            Assert.Equal(MappingGroup.Keyboard, defaults[0].MappingGroup);
        }

        [Fact]
        public void DefaultMappingsAreTheShippedOnesAndAnUnknownHandleIsAnError()
        {
            var keyboard = Keyboard;
            ShipDefaultMappings(keyboard);
            var controller = _container.GetInstance<DefaultMappingsController>();

            // The one shipped Esc mapping comes back with id 0x29; GetAll only needs some device's
            // defaults to hold exactly one mapping.
            var read = Ok<DefaultMappings>(controller.Get(keyboard.Handle));
            Assert.Equal((ushort)0x29, read.MappingList.Single().KeyInput.HID_Id);
            Assert.Contains(Ok<List<DefaultMappings>>(controller.GetAll()), d => d.MappingList.Count == 1);
            Assert.Equal("DefaultMappingsController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        // 334/229/062: the laptop's defaults files ship beside its configurator and the install step
        // puts them into Devices/Defaults: its default mappings read back, and a new profile starts
        // with the same keys, each sending itself (Esc sends make code 1).
        [Fact]
        public void TheLaptopsShippedDefaultsGiveItsDefaultMappingsAndANewProfilesMappings()
        {
            // The Defaults folder beside the Charlotte configurator assembly; CodeBase is a URI,
            // so it goes through Uri.LocalPath to become a file path.
            var shipped = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Configurator.Charlotte.CharlottePackage).Assembly.CodeBase).LocalPath), "Defaults");
            foreach (var file in Directory.GetFiles(shipped, "*.xml", SearchOption.AllDirectories))
            {
                // Each file keeps its path relative to the shipped folder, and the +1 drops the
                // separator after the folder name: a file at Defaults\x\a.xml becomes x\a.xml
                // under Utility._DEFAULTS. Copies overwrite existing files and are listed for
                // cleanup.
                var target = Path.Combine(Utility._DEFAULTS, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                _cleanup.Add(target);
            }
            var keyboard = Keyboard;
            // A second profile is posted after the files are in place, so its mappings start from
            // the laptop's defaults rather than matching the constructor's profile.
            var profile = Ok<Profile>(_container.GetInstance<Controller.ProfileLib.ProfileController>().Post(keyboard));

            var defaults = Ok<DefaultMappings>(_container.GetInstance<DefaultMappingsController>().Get(keyboard.Handle)).MappingList;
            // Mappings are requested by profile, so they belong to the profile just posted.
            var mappings = Ok<Mappings>(_container.GetInstance<MappingsController>().PostGetMappings(new Mappings { Profile = profile })).MappingList;

            // Only the Esc key's scancode is checked; the next line compares the whole key lists,
            // in order.
            Assert.Equal(1, defaults.Single(x => x.KeyInput.HID_Id == 0x29).KeyGroup.KeyAssignment.Scancode);
            Assert.Equal(defaults.Select(x => x.KeyInput.HID_Id), mappings.Select(x => x.KeyInput.HID_Id));
        }

        [Fact]
        public void MappingStateReachesTheKeyboard()
        {
            var keyboard = Keyboard;
            var controller = _container.GetInstance<MappingStateController>();

            // State 1 goes through the controller; the check reads SimulatedDeviceMemory directly,
            // so it shows the state reached the simulated device and not only storage.
            Assert.True(Ok<bool>(controller.Put(new MappingState { Device = keyboard, State = 1 })));

            MappingState held;
            // TryGet returns false when the simulated device holds no state for the handle, which
            // fails the test before the value is read.
            Assert.True(_container.GetInstance<SimulatedDeviceMemory>().TryGet(keyboard.Handle, out held));
            Assert.Equal(1u, held.State);
        }

        [Fact]
        public void KeymappingsPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<KeymappingsController>();
            var keymap = new Keymapping { Id = Guid.NewGuid(), Name = "Game" };
            // ActiveKeymapId names the one keymap in the list.
            var put = new Keymappings { Device = mouse, ActiveKeymapId = keymap.Id };
            put.KeymapList.Add(keymap);

            Assert.True(Ok<bool>(controller.Put(put)));

            // Get must return both the active id and the keymap's name as they were put.
            var read = Ok<Keymappings>(controller.Get(mouse.Handle));
            Assert.Equal(keymap.Id, read.ActiveKeymapId);
            Assert.Equal("Game", read.KeymapList.Single().Name);
            Assert.Equal("KeymappingsController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        // 293: keymaps are added (also into a slot), renamed, duplicated, switched and deleted
        // through the controller, and getbyfeature and getall read what the device then holds.
        [Fact]
        public void KeymapsAreAddedRenamedDuplicatedSwitchedAndDeletedThroughTheController()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<KeymappingsController>();

            // Order matters: the slotted keymap is deleted later, which leaves first and its copy,
            // in that order, in the list read back.
            var first = Ok<Keymapping>(controller.PostAddKeymap(mouse));
            var slotted = Ok<Keymapping>(controller.PostAddKeymapToSlot(2, mouse));
            Assert.Equal(2, slotted.Slot);
            // The rename passes only the id and the new name.
            Assert.True(Ok<bool>(controller.PostRenameKeymap(mouse.Handle, new Keymapping { Id = first.Id, Name = "Game" })));
            // The duplicate is requested with first as add returned it, before the rename, yet the
            // copy's name is 'Game copy', so its name comes from the renamed keymap the device
            // holds.
            var copy = Ok<Keymapping>(controller.PostDuplicateKeymap(mouse.Handle, first));
            // Switches back to first after the duplicate; the read below confirms first is active.
            Assert.True(Ok<bool>(controller.PostSwitchActiveKeymap(new Keymappings { Device = mouse, ActiveKeymapId = first.Id })));
            Assert.True(Ok<bool>(controller.PostDeleteKeymap(mouse.Handle, slotted.Id)));

            var read = Ok<Keymappings>(controller.PostGetKeymappings(new Keymappings { Device = mouse }));
            Assert.Equal(first.Id, read.ActiveKeymapId);
            Assert.Equal(new[] { first.Id, copy.Id }, read.KeymapList.Select(k => k.Id));
            Assert.Equal("Game copy", copy.Name);
            Assert.Contains(Ok<List<Keymappings>>(controller.GetAll()), k => k.KeymapList.Count == 2);
            // This controller's error text differs from the Get errors above: it has no controller
            // prefix and starts in lower case.
            Assert.Equal("device instance is null.", Error(controller.PostDeleteKeymap(Unknown, first.Id)));
        }

        // 152: a button mapped to a keymap makes it the device's active keymap.
        [Fact]
        public void AKeymapButtonMakesItsKeymapTheActiveOne()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<KeymappingsController>();
            var first = Ok<Keymapping>(controller.PostAddKeymap(mouse));
            // A second keymap is added after first, so the button has another keymap to move away
            // from.
            Ok<Keymapping>(controller.PostAddKeymap(mouse));

            // The callback a device button raises, called here directly with the device handle and
            // the keymap id.
            _container.GetInstance<IKeymapSwitchCallback>().KeymapSwitch(mouse.Handle, first.Id);

            Assert.Equal(first.Id, Ok<Keymappings>(controller.Get(mouse.Handle)).ActiveKeymapId);
        }

        [Fact]
        public void MacroAddedIsReadRenamedAndDeletedOnStorageAndDevice()
        {
            var controller = _container.GetInstance<MacroController>();
            var macro = new Macro { Guid = Guid.NewGuid(), Name = "Combo" };
            // One text event saying 'hello'; the event type is cast because Type is stored as a
            // uint.
            macro.MacroEvents.Add(new MacroEvent { Type = (uint)MacroEventType.Text, Text = new TextEvent { Text = "hello" } });

            Assert.True(Ok<bool>(controller.Post(macro)));
            // Held shows the macro went to the device resolver as well as to storage.
            Assert.True(_deviceMacros.Held.ContainsKey(macro.Guid));
            Assert.Equal("hello", Ok<Macro>(controller.Get(macro.Guid)).MacroEvents.Single().Text.Text);

            // The rename passes only the Guid and the new name.
            Assert.True(Ok<bool>(controller.PostRename(new Macro { Guid = macro.Guid, Name = "Combo 2" })));
            Assert.Equal("Combo 2", Ok<List<Macro>>(controller.GetAllNameId()).Single(x => x.Guid == macro.Guid).Name);

            // Deleting must clear both the device's Held entry and the stored list.
            Assert.True(Ok<bool>(controller.PostDelete(macro)));
            Assert.False(_deviceMacros.Held.ContainsKey(macro.Guid));
            Assert.DoesNotContain(Ok<List<Macro>>(controller.GetAll()), x => x.Guid == macro.Guid);
        }

        // 159/122: a macro set, the macro shortcut and the next free name come from storage, so the
        // host started again reads them; deleteall empties storage and the device.
        [Fact]
        public void MacroSetAndShortcutAreReadAfterARestartAndDeleteAllEmptiesThem()
        {
            var controller = _container.GetInstance<MacroController>();
            // The account's macro folder; its files are saved byte for byte so the finally block
            // can write them back after DeleteAll.
            var folder = Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot, _container.GetInstance<Utility>().GetMacroFilePath());
            // When the folder does not exist, the dictionary is empty and the finally block
            // restores nothing.
            var kept = Directory.Exists(folder) ? Directory.GetFiles(folder).ToDictionary(f => f, File.ReadAllBytes) : new Dictionary<string, byte[]>();
            try
            {
                // The name comes from GetNewName; once a macro with that name is stored, the next
                // name offered must be different.
                var macro = new Macro { Guid = Guid.NewGuid(), Name = Ok<string>(controller.GetNewName()) };
                Assert.True(Ok<bool>(controller.Post(macro)));
                Assert.NotEqual(macro.Name, Ok<string>(controller.GetNewName()));
                macro.MacroEvents.Add(new MacroEvent { Type = (uint)MacroEventType.Text, Text = new TextEvent { Text = "hi" } });
                Assert.True(Ok<bool>(controller.Put(macro)));
                // The shortcut has key code 0x42 and modifier 2; only the key code is compared
                // after the restart.
                Assert.True(Ok<bool>(controller.PutMacroShortcut(new MacroShortcut { KeyCode = 0x42, Modifier = 2 })));

                // A new host over the same storage; the macro's text event and the shortcut must
                // now come from disk.
                var restarted = Host().GetInstance<MacroController>();
                Assert.Equal("hi", Ok<Macro>(restarted.Get(macro.Guid)).MacroEvents.Single().Text.Text);
                Assert.Equal(0x42, Ok<MacroShortcut>(restarted.GetMacroShortcut()).KeyCode);
                // No step here starts recording, so the keyboard must not be reported as
                // recording.
                Assert.False(Ok<bool>(restarted.IsDeviceInOFTM(Keyboard)));
                // DeleteAll must empty both the stored list and _deviceMacros.Held.
                Assert.True(Ok<bool>(restarted.DeleteAll()));
                Assert.Empty(Ok<List<Macro>>(restarted.GetAll()));
                Assert.Empty(_deviceMacros.Held);
                // A null macro is refused with the controller's error text.
                Assert.Equal("Macro instance is null.", Error(restarted.Put(null)));
            }
            finally
            {
                // The account's storage is shared with other hosts of this user: put its macros back.
                Directory.CreateDirectory(folder);
                // The saved files are written back over whatever DeleteAll left.
                foreach (var file in kept) File.WriteAllBytes(file.Key, file.Value);
            }
        }

        // 078/122: a Synapse 2 export (a zip with a Macros folder) comes in as macros on storage and
        // the device.
        [Fact]
        public void ASynapse2ExportImportsItsMacros()
        {
            var controller = _container.GetInstance<MacroController>();
            // Created as syn2/Macros under the temp folder; the zip is made from syn2, the parent,
            // and by default CreateFromDirectory leaves out the base folder, so the archive holds
            // Macros/old.xml.
            var folder = Directory.CreateDirectory(File_("syn2/Macros")).FullName;
            // One keyboard event, written with XmlSerializer as a MacroSyn2 named 'Old'.
            using (var stream = File.Create(Path.Combine(folder, "old.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(Contract.MacroSyn2Lib.MacroSyn2)).Serialize(stream, new Contract.MacroSyn2Lib.MacroSyn2
                {
                    Name = "Old",
                    MacroEvents = new[] { new Contract.MacroSyn2Lib.Event { Id = "KEYBOARD", HID = "00070004", State = "1" } },
                });
            var file = File_("syn2.zip");
            ZipFile.CreateFromDirectory(Path.GetDirectoryName(folder), file);

            // The import is given the zip's path.
            Assert.True(Ok<bool>(controller.PostImportSynapse2Macro(file)));

            // Single by name assumes no other stored macro is called Old.
            var imported = Ok<List<Macro>>(controller.GetAll()).Single(x => x.Name == "Old");
            Assert.True(_deviceMacros.Held.ContainsKey(imported.Guid));
            // Removed at the end so the account's stored macros do not keep it.
            controller.PostDelete(imported);
        }

        // 256: in a Synapse 2 macro file a DELAY only sets the next event's delay; it is no event.
        [Fact]
        public void ASynapse2MacroFileImportsOnlyItsKeyEventsWithTheirDelays()
        {
            var controller = _container.GetInstance<MacroController>();
            var macro = new Macro { Guid = Guid.NewGuid() };
            // The macro's Guid goes into UUID, so the imported macro can be read back with
            // controller.Get under that Guid.
            var xml = "<Macro><MacroName>Timed</MacroName><UUID>" + macro.Guid + "</UUID><MacroEvents>" +
                "<Event id=\"DELAY\"><Delay>50</Delay></Event>" +
                "<Event id=\"KEYBOARD\"><State>1</State><HID>070004</HID></Event></MacroEvents></Macro>";
            try
            {
                // ImportS2 takes the file's bytes rather than a path.
                Assert.True(_container.GetInstance<Common.ImportExport.IMacroImport>().ImportS2(System.Text.Encoding.UTF8.GetBytes(xml)));

                var key = Assert.Single(Ok<Macro>(controller.Get(macro.Guid)).MacroEvents);
                // Type, delay and make code are compared together: the KEYBOARD event carries the
                // preceding DELAY's 50, and its HID value must become make code 0x1E.
                Assert.Equal(new object[] { (uint)MacroEventType.KeyEvent, 50u, (ushort)0x1E }, new object[] { key.Type, key.Delay, key.KeyEvent.Makecode });
            }
            finally
            {
                // Deletes by the Guid written into the XML, whether or not the import succeeded.
                controller.PostDelete(macro);
            }
        }

        // 155/256: a profile exported to a file and imported again, and the same profile taken from
        // the account's cloud storage, come in as new profiles of the device with its mappings; the
        // cloud lists the device's profiles and mappings.
        [Fact]
        public void AnExportedOrCloudProfileImportsAsANewProfileWithItsMappings()
        {
            var keyboard = Keyboard;
            ShipDefaultMappings(keyboard);
            // An import starts each profile's mappings from the device's shipped ones.
            var shipped = new Mappings { Device = keyboard };
            shipped.MappingList.Add(EscKey(MappingGroup.Keyboard));
            ShipDefaults(shipped);
            var text = EscKey(MappingGroup.TextBlock);
            text.TextBlockGroup = new TextBlockGroup { Id = Guid.NewGuid(), Text = "gg" };
            var put = new Mappings { Device = keyboard };
            put.MappingList.Add(text);
            // The put gives the keyboard's one profile the 'gg' text block that every imported
            // copy must carry.
            Assert.True(Ok<bool>(_container.GetInstance<MappingsController>().Put(put)));
            // Single relies on the constructor's profile being the keyboard's only one.
            var profile = Ok<List<Profile>>(_container.GetInstance<Controller.ProfileLib.ProfileController>().GetProfiles(keyboard.Handle)).Single();
            // Started again, the host writes the device's DeviceInfo the test's fresh storage lacks.
            var controller = Host().GetInstance<ImportExportController>();
            // ProfileIds uses a collection initializer, so the id is added to the list the object
            // already holds rather than replacing it.
            var items = new S3ImportExportItems { Device = keyboard, FilePath = File_("keyboard.zip"), ProfileIds = { profile.ProfileId } };

            // Export writes the zip, import reads it back, and cloud import copies from the
            // account's cloud with the same device as both source and target.
            Assert.Equal(S3ExportStatus.Success, Ok<S3ExportStatus>(controller.PostS3Export(items)));
            Assert.Equal(S3ImportStatus.Success, Ok<S3ImportStatus>(controller.PostS3Import(items)));
            Assert.Equal(S3ImportStatus.Success, Ok<S3ImportStatus>(controller.PostS3CloudImport(
                new S3CloudImportItems { Device = keyboard, CloudDevice = keyboard, ProfileIds = { profile.ProfileId } })));

            // Three profiles: the original, one from the file import and one from the cloud
            // import; the next line requires all three to carry the 'gg' mapping.
            Assert.Equal(3, Ok<List<Profile>>(controller.GetCloudProfiles(keyboard.Product_ID)).Count);
            Assert.Equal(3, Ok<List<Mappings>>(controller.GetCloudMappings(keyboard.Product_ID)).Count(m => m.MappingList.Any(x => x.TextBlockGroup?.Text == "gg")));
            // No keymaps were put on the keyboard, so the cloud holds none for its product id.
            Assert.Empty(Ok<List<Keymappings>>(controller.GetCloudKeymappings(keyboard.Product_ID)));
            Assert.DoesNotContain(Ok<List<Device>>(controller.GetCloudDevices(keyboard.Handle)), d => d.Product_ID == keyboard.Product_ID);
        }

        [Fact]
        public void ImportExportChecksItsInputs()
        {
            var controller = _container.GetInstance<ImportExportController>();

            // Without a FilePath, export reports Error; import from a temp path that was never
            // written reports FileNotFound.
            Assert.Equal(S3ExportStatus.Error, Ok<S3ExportStatus>(controller.PostS3Export(new S3ImportExportItems { Device = Keyboard })));
            Assert.Equal(S3ImportStatus.FileNotFound, Ok<S3ImportStatus>(controller.PostS3Import(new S3ImportExportItems { Device = Keyboard, FilePath = File_("missing.zip") })));
            Assert.Equal("GetCloudDevices: instance is null.", Error(controller.GetCloudDevices(Unknown)));
        }
        // 331/341/067/063: a button mapped to a text block, a launch or a Windows command does its
        // action when the device reports the button, once the mappings were put on the device.
        [Fact]
        public void AMappedButtonTypesItsTextLaunchesItsTargetAndRunsItsCommand()
        {
            var keyboard = Keyboard;
            // Both mappings sit on the Esc key in different groups; each carries its own group id,
            // which the callbacks below pass in.
            var text = EscKey(MappingGroup.TextBlock);
            text.TextBlockGroup = new TextBlockGroup { Id = Guid.NewGuid(), Text = "gg wp" };
            var launch = EscKey(MappingGroup.Launch);
            launch.LaunchGroup = new LaunchGroup { Id = Guid.NewGuid(), Url = "example.com" };
            var put = new Mappings { Device = keyboard };
            put.MappingList.AddRange(new[] { text, launch });
            Assert.True(Ok<bool>(_container.GetInstance<MappingsController>().Put(put)));

            // One call uses the text block's id and one uses an id that no mapping has; only 'gg
            // wp' may be typed, so the unknown id types nothing.
            _container.GetInstance<ITextBlockCallback>().TextBlock(keyboard.Handle, text.TextBlockGroup.Id);
            _container.GetInstance<ITextBlockCallback>().TextBlock(keyboard.Handle, Guid.NewGuid());
            _container.GetInstance<ILaunchProgramCallback>().LaunchProgram(keyboard.Handle, launch.LaunchGroup.Id);
            // The Windows command takes no device or id; User_Directory alone selects what runs.
            _container.GetInstance<IWindowsCommandCallback>().WindowsCommand(WindowsShortcutAssignment.User_Directory);

            Assert.Equal(new[] { "gg wp" }, _ui.Texts);
            Assert.Equal(new[] { "cmd.exe /c start \"\"  \"http://example.com\"", "cmd.exe /c start explorer \"\"" }, _ui.Started);
        }

        // 121: a new keymap copies the shipped default keymap and becomes active, a duplicate copies
        // its source, deleting moves the active keymap to the one before it, and the last keymap
        // cannot be deleted. No device configurator in the repo resolves keymap operations, so the
        // rules are run on the storage resolver the configurators hand them to.
        [Fact]
        public void KeymapsAreAddedDuplicatedAndDeletedButTheLastOneStays()
        {
            var mouse = Mouse;
            // The shipped Keymappings hold one keymap named Default, carrying the Esc mapping that
            // later added keymaps must copy.
            var shipped = new Keymapping { Id = Guid.NewGuid(), Name = "Default" };
            shipped.MappingList.Add(EscKey(MappingGroup.Keyboard));
            var defaults = new Keymappings { Device = mouse };
            defaults.KeymapList.Add(shipped);
            ShipDefaults(defaults);
            // Of all registered keymap resolvers, the one with Id 0 is used; Single fails when
            // none or several have that id.
            var resolver = _container.GetAllInstances<IDataKeymappingsResolver>().Single(x => x.Id == 0);
            // Each call reads the device's keymaps afresh into a new Keymappings and asserts that
            // the read succeeded.
            Func<Keymappings> read = () => { var k = new Keymappings { Device = mouse }; Assert.True(resolver.Get(ref k)); return k; };

            // Before any add, the device holds exactly one keymap.
            var first = read().KeymapList.Single();
            var added = new Keymapping();
            // added starts empty; the stored keymap is found by reading it back as the last one in
            // the list.
            Assert.True(resolver.AddKeymap(mouse, ref added));
            var afterAdd = read();
            var second = afterAdd.KeymapList.Last();
            Assert.Equal(second.Id, afterAdd.ActiveKeymapId);
            Assert.Equal((ushort)0x29, second.MappingList.Single().KeyInput.HID_Id);

            // A clone is passed because DuplicateKeymap takes its argument by ref and may change
            // it; second stays as it was read.
            var source = second.Clone();
            Assert.True(resolver.DuplicateKeymap(mouse, ref source));
            var third = read().KeymapList.Last();
            Assert.NotEqual(second.Id, third.Id);
            Assert.Equal(second.MappingList.Count, third.MappingList.Count);

            // Deleting the active keymap, third, makes second, the one before it, active.
            Assert.True(resolver.DeleteKeymap(mouse, third.Id));
            Assert.Equal(second.Id, read().ActiveKeymapId);
            // Deleting second leaves only first, and then deleting first is refused.
            Assert.True(resolver.DeleteKeymap(mouse, second.Id));
            Assert.False(resolver.DeleteKeymap(mouse, first.Id));
            Assert.Equal(first.Id, read().KeymapList.Single().Id);
        }

        // 122: an exported macro imported again while the original is still there comes in as a
        // copy with a new id and a numbered name, and reaches the device too.
        [Fact]
        public void AnExportedMacroImportsAsANumberedCopyBesideTheOriginal()
        {
            var controller = _container.GetInstance<MacroController>();
            var macro = new Macro { Guid = Guid.NewGuid(), Name = "Combo" };
            // One key event, make code 0x1E with delay 20, so the copy can be compared event by
            // event.
            macro.MacroEvents.Add(new MacroEvent { Type = (uint)MacroEventType.KeyEvent, Delay = 20, KeyEvent = new KeyBoardEvent { Makecode = 0x1E, State = 1 } });
            var file = File_("combo.xml");
            Assert.True(Ok<bool>(controller.Post(macro)));
            try
            {
                // Export and import go through the same file while the original is still stored,
                // which is what makes the import come in as a copy.
                Assert.True(Ok<bool>(controller.PostExport(macro.Guid, file)));
                Assert.True(Ok<bool>(controller.PostImport(file)));

                // The copy is found by the ' (1)' suffix added to Combo; Single fails if a copy
                // from an earlier run remains.
                var copy = Ok<List<Macro>>(controller.GetAll()).Single(x => x.Name == "Combo (1)");
                Assert.NotEqual(macro.Guid, copy.Guid);
                Assert.Equal((ushort)0x1E, copy.MacroEvents.Single().KeyEvent.Makecode);
                Assert.True(_deviceMacros.Held.ContainsKey(copy.Guid));
                // The copy is removed inside try and the original in finally, so the account keeps
                // neither.
                controller.PostDelete(copy);
            }
            finally
            {
                controller.PostDelete(macro);
            }
        }

        // 078: a Synapse 2 macro's keyboard events name their key by HID usage, which becomes the
        // make code; a DELAY is carried into the next event and a trailing one is dropped.
        [Fact]
        public void ASynapse2MacroBecomesMakeCodesWithItsDelaysCarriedForward()
        {
            // Two DELAYs bracket two key events: the leading 50 goes onto the first key event, and
            // the trailing 70 has no event after it.
            var syn2 = new Contract.MacroSyn2Lib.MacroSyn2
            {
                Name = "Old",
                MacroEvents = new[]
                {
                    new Contract.MacroSyn2Lib.Event { Id = "DELAY", Delay = "50" },
                    new Contract.MacroSyn2Lib.Event { Id = "KEYBOARD", HID = "00070004", State = "1" },
                    new Contract.MacroSyn2Lib.Event { Id = "KEYBOARD", HID = "000700E4", State = "0" },
                    new Contract.MacroSyn2Lib.Event { Id = "DELAY", Delay = "70" },
                },
            };

            var events = syn2.ConvertToMacro().MacroEvents;

            // Two events, not four: 50 on the press, and 0 on the release because no DELAY comes
            // just before it.
            Assert.Equal(new[] { 50u, 0u }, events.Select(x => x.Delay));
            // The two HID values give make codes 0x1E and 0x1D in order, and only the second is
            // marked extended.
            Assert.Equal(new[] { (ushort)0x1E, (ushort)0x1D }, events.Select(x => x.KeyEvent.Makecode));
            Assert.Equal(new[] { false, true }, events.Select(x => x.KeyEvent.IsExtended));
        }

        // 077: a shortcut needs a valid mapping, and no two shortcuts share a modifier and key.
        [Fact]
        public void AGlobalShortcutNeedsAMappingAndAFreeKey()
        {
            // Shortcuts go straight to the IDataGlobalShortcuts store rather than through a
            // controller.
            var store = _container.GetInstance<IDataGlobalShortcuts>();
            var shortcut = new GlobalShortcut { Modifier = Modifier.None, Mapping = EscKey(MappingGroup.Macro) };
            var other = new GlobalShortcut { Modifier = Modifier.Left_Ctrl, Mapping = EscKey(MappingGroup.Macro) };

            // A shortcut with no mapping is refused.
            Assert.False(store.Add(new GlobalShortcut()));
            Assert.True(store.Add(shortcut));
            try
            {
                // Same modifier, None, and the same Esc key as shortcut, so it is refused as a
                // duplicate.
                Assert.False(store.Add(new GlobalShortcut { Modifier = Modifier.None, Mapping = EscKey(MappingGroup.Macro) }));
                // Updating shortcut to a Profile-group mapping under a new Guid is refused.
                Assert.False(store.Update(shortcut.Guid, new GlobalShortcut { Guid = Guid.NewGuid(), Mapping = EscKey(MappingGroup.Profile) }));

                Assert.True(store.Add(other));
                // Moving other to modifier None on the same key would collide with shortcut, so
                // the update is refused.
                Assert.False(store.Update(other.Guid, new GlobalShortcut { Guid = other.Guid, Modifier = Modifier.None, Mapping = EscKey(MappingGroup.Macro) }));
            }
            finally
            {
                // Both are deleted in finally, so the store ends as it began even when an
                // assertion fails.
                store.Delete(shortcut);
                store.Delete(other);
            }
        }
    }
}
