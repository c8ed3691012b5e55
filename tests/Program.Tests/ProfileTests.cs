/*
 * Drives the service's profile, feature-mode, UI-settings, on-board memory, game-manager,
 * global-settings and Chroma SDK controllers through a SimpleInjector container built from the
 * service's own packages and simulated devices. The constructor registers those packages and a few
 * local replacements, verifies the container and resolves device detection; each test then takes a
 * controller from the container, usually clears the device's stored data and signs in, and unwraps
 * the IHttpActionResult it gets back with Ok or Error. Environment variables point the game
 * scanner at folders under a per-test temp folder. Dispose clears those variables and deletes
 * every folder a test recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Results;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.DisplaySettingHandlerLib;
using Common.GameManager;
using Common.GlobalAppSettingsLib;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.MacroLib;
using Common.Storage;
using Configurator.Charlotte;
using Contract.Central;
using Contract.Common;
using Contract.DPILib;
using Contract.DPIStagesLib;
using Contract.Feature.Mode;
using Contract.GameManager;
using Contract.GamingModeLib;
using Contract.LedBrightnessLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using Contract.OnBoardMemLib;
using Contract.UISettingsLib;
using Controller.GameManagerLib;
using Controller.GlobalAppSettingsLib;
using Controller.Feature.Mode;
using Controller.OnBoardMemLib;
using Controller.ProfileLib;
using Controller.UISettingsLib;
using DeviceSimulator;
using Hub.DeviceEvents;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // The global app settings are process-wide (a static in 317) and the lighting tests switch
    // them too, so these tests run in the lighting tests' collection, one after another.
    [Collection("Lighting engine")]
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Reports an empty dummy-device list; it is registered after overriding is allowed, so it
        /// replaces whatever IDummyDeviceManager the packages register.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            /// <summary>
            /// A new empty array is returned on each read, so no caller can add to a shared list.
            /// </summary>
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // As in the lighting tests: 307's MappingsChecker stands on the macro and keymap parts,
        // which are not part of these jobs; the profile controller only tells it that mappings
        // may be stale.
        class MappingsCheckerSpy : IMappingsChecker
        {
            /// <summary>
            /// Holds each handle passed to MappingSettingsUpdated, in call order and with repeats;
            /// the rename test compares its distinct values with the keyboard's handle.
            /// </summary>
            public readonly List<long> Updated = new List<long>();
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { Updated.Add(handle); }
            /// <summary>
            /// Both validations accept any mappings and leave the ref list as it is, so no mapping
            /// is rejected or rewritten while these tests run.
            /// </summary>
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        // The display setting is answered by the client UI over the application events hub; here
        // it answers at once.
        class DisplaySettingUi : IGetDisplaySettingImpl
        {
            /// <summary>
            /// The info object is taken from the container through the constructor and filled in on
            /// request.
            /// </summary>
            readonly IDisplaySettingInfo _info;
            public DisplaySettingUi(IDisplaySettingInfo info) { _info = info; }
            /// <summary>
            /// The result is written and HasCompleted is set in the same synchronous call, so a
            /// caller that waits on HasCompleted finds it already set.
            /// </summary>
            public void GetDisplaySetting() { _info.setting = 2; _info.HasCompleted = true; }
        }

        /// <summary>
        /// Registered below as the singleton ITextLogger, so every package logs into this one list.
        /// </summary>
        readonly ListLogger _logger = new ListLogger();
        readonly Container _container;
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own temp
        /// folder and its own game-scanner folders.
        /// </summary>
        readonly string _temp = Path.Combine(Path.GetTempPath(), "profile-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by SettingsFolder and emptied from disk in Dispose.
        /// </summary>
        readonly List<string> _settingsFolders = new List<string>();

        // The profile, game and settings side of the service as the host joins it: the packages
        // of these parts, the storage, device, account and lighting parts they stand on, the device
        // stand-in, and what the host registers itself.
        public ProfileTests()
        {
            // Created first, so that the scanner folders and the files NewFile writes have a
            // parent.
            Directory.CreateDirectory(_temp);
            // The game scanner stand-in keeps its lists under the folder the settings name.
            Environment.SetEnvironmentVariable("GAMESCANNER_DATA", Path.Combine(_temp, "scanner"));
            // The scan test writes its executables under this "games" folder through NewFile,
            // which is how the scanner finds them.
            Environment.SetEnvironmentVariable("GAMESCANNER_FOLDER", Path.Combine(_temp, "games"));

            // A fresh container per test means every singleton, including the controllers' state,
            // starts anew for each test.
            var container = new Container();
            container.RegisterSingleton<ITextLogger>(_logger);
            // RegisterPackages finds the SimpleInjector packages in each listed assembly and lets
            // each register its own services.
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
                typeof(GameManagerPackage).Assembly,
                typeof(Controller.ProfileLib.ProfileControllerPackage).Assembly,
                typeof(Controller.Feature.Mode.FeatureModeControllerPackage).Assembly,
                typeof(Controller.UISettingsLib.UISettingsControllerPackage).Assembly,
                typeof(Controller.OnBoardMemLib.OnBoardMemControllerPackage).Assembly,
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
            // One singleton registration is added for two interfaces, so ISystemStatus and
            // ISystemEvents resolve to the same SystemEventsHandler; two separate Register calls
            // would give two instances.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            // A singleton, so the test that casts GetInstance<IMappingsChecker>() to
            // MappingsCheckerSpy reads the same Updated list the profile controller wrote to.
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            // SimpleInjector throws when a service is registered twice unless this is set; the two
            // registrations below may replace ones the packages made.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            container.Register<IGetDisplaySettingImpl, DisplaySettingUi>(Lifestyle.Singleton);
            // Kept in a field so the properties and helpers below can resolve from it after the
            // constructor ends.
            _container = container;

            // As the host does at start: every registered service is created, so each one is
            // listening before the devices are detected and the user signs in.
            container.Verify(VerificationOption.VerifyOnly);
            // Resolved once here, before any test reads the connected-device list that Keyboard
            // and Mouse search.
            container.GetInstance<IDeviceDetection>();
        }

        /// <summary>
        /// Called by xUnit after each test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            // Setting a variable to null removes it; they are process-wide, so the next test's
            // constructor sets them again.
            Environment.SetEnvironmentVariable("GAMESCANNER_DATA", null);
            Environment.SetEnvironmentVariable("GAMESCANNER_FOLDER", null);
            // The temp folder comes last. Where is checked lazily per folder, so a folder already
            // deleted by an earlier entry (a duplicate, or one inside it) is skipped rather than
            // making Delete throw.
            foreach (var folder in _settingsFolders.Concat(new[] { _temp }).Where(Directory.Exists))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Single throws unless exactly one connected device has the simulated keyboard's handle;
        /// the list is searched on every read, so tests copy the device into a local once.
        /// </summary>
        Device Keyboard => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.CharlotteKeyboard.Handle).Device;

        /// <summary>
        /// Same lookup as Keyboard, for the simulated mouse; the on-board memory and game tests use
        /// it.
        /// </summary>
        Device Mouse => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        /// <summary>
        /// Resolves a relative path against the offline account's settings root and records it for
        /// deletion; the cast works only while the offline accounts package supplies IAccounts.
        /// </summary>
        string SettingsFolder(string relative)
        {
            // SettingsRoot is read from the account object each time, so the path follows the root
            // the account holds at that moment.
            var folder = Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot, relative);
            _settingsFolders.Add(folder);
            return folder;
        }

        // The account service signs in and then loads the user's settings in stages; the offline
        // stand-in signs in without announcing the loads, so the test announces them as the
        // service does.
        void SignIn()
        {
            // Login must come before the two announcements, and the pre-load before its
            // completion, as the listeners expect.
            var accounts = _container.GetInstance<IAccounts>();
            // The return value of TryLogin is not checked here; a failed login would show up as
            // failing controller calls later.
            accounts.TryLogin();
            Raise(accounts, nameof(IAccounts.OnPreLoadUserSettings));
            Raise(accounts, nameof(IAccounts.OnCompletedPreLoadUserSettings));
        }

        /// <summary>
        /// Raises one of the account's user-settings events from outside the class, passing ACCOUNT
        /// as the reason.
        /// </summary>
        static void Raise(IAccounts accounts, string eventName)
        {
            // A field-like event is kept in a private instance field of the same name, and an
            // event can only be raised from inside its class, so the delegate is read by
            // reflection; with no subscribers the field is null and the call is skipped.
            var field = accounts.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
            (field.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
        }

        // The device's stored profiles and features start empty and are removed at the end.
        void FreshDeviceStorage(Device device)
        {
            // The device's storage path from Utility is relative, so it is resolved against the
            // settings root; deleting it is why the default-profile test can expect a count of
            // zero after sign-in.
            var folder = SettingsFolder(_container.GetInstance<Utility>().GetDeviceStoragePath(device));
            // On a first run the folder does not exist yet, so the delete is skipped.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes a two-byte file under the temp folder, creating its parent folders, and returns
        /// the full path; the game tests pass that path as the game's executable.
        /// </summary>
        string NewFile(string relative)
        {
            // The relative path may hold several folder levels, as in games/Puzzle/bin/puzzle.exe.
            var file = Path.Combine(_temp, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 0x4D, 0x5A });
            return file;
        }

        /// <summary>
        /// IsType needs the exact type, so T must be the content type the controller returns; for
        /// example Ok&lt;List&lt;Profile&gt;&gt; fails if the action returns an
        /// IEnumerable&lt;Profile&gt;.
        /// </summary>
        static T Ok<T>(IHttpActionResult result)
        {
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        /// <summary>
        /// The controllers report failures as a 500 carrying a message string; the tests match that
        /// string by its start or end.
        /// </summary>
        static string Error(IHttpActionResult result)
        {
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        /// <summary>
        /// Polls up to 100 more times, 50 ms apart, so about five seconds at most; the last value
        /// is returned even if done never held, and the caller's assertion then shows what was
        /// read.
        /// </summary>
        static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            var value = read();
            // done is checked before each sleep, so a value that is already done returns at once
            // with no wait.
            for (var i = 0; i < 100 && !done(value); i++)
            {
                Thread.Sleep(50);
                value = read();
            }
            return value;
        }

        /// <summary>
        /// Profiles are created, switched and then read back after a settings reload.
        /// </summary>
        [Fact]
        public void ProfileControllerAddsProfilesAndKeepsTheOneSwitchedTo()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            var controller = _container.GetInstance<ProfileController>();
            SignIn();

            // Each Post makes a new profile and makes it the active one, as the Get below shows
            // for the second.
            var first = Ok<Profile>(controller.Post(keyboard));
            var second = Ok<Profile>(controller.Post(keyboard));
            // The second default name is the first's name plus " 1", which shows names are made
            // unique per device.
            Assert.Equal(first.Name + " 1", second.Name);
            // The list keeps creation order, first before second.
            Assert.Equal(new[] { first.ProfileId, second.ProfileId }, Ok<List<Profile>>(controller.GetProfiles(keyboard.Handle)).Select(x => x.ProfileId));
            Assert.Equal(second.ProfileId, Ok<Profile>(controller.Get(keyboard.Handle)).ProfileId);

            // Put with an existing profile switches the active profile to it.
            Assert.True(Ok<bool>(controller.Put(first)));
            Assert.Equal(first.ProfileId, Ok<Profile>(controller.Get(keyboard.Handle)).ProfileId);

            // The next settings load reads the profiles and the active one back from storage.
            Raise(_container.GetInstance<IAccounts>(), nameof(IAccounts.OnPreLoadUserSettings));
            // Two profiles, and the active one is still the first, so both the list and the switch
            // were stored and not only kept in memory.
            Assert.Equal(2, Ok<int>(controller.GetCount(keyboard.Handle)));
            Assert.Equal(first.ProfileId, Ok<Profile>(controller.Get(keyboard.Handle)).ProfileId);
        }

        [Fact]
        public void ProfileRenameRefusesATakenNameAndDeletingTheActiveProfileSwitchesToTheFirst()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            var controller = _container.GetInstance<ProfileController>();
            SignIn();
            var first = Ok<Profile>(controller.Post(keyboard));
            var second = Ok<Profile>(controller.Post(keyboard));

            // Cloned so that changing the name leaves second as it was for the list check at the
            // end.
            var rename = second.Clone();
            rename.Name = first.Name;
            // Taking another profile's name is refused with a 500 whose message starts with
            // "Rename failed".
            Assert.StartsWith("Rename failed", Error(controller.PostRenameProfile(rename)));
            rename.Name = "Renamed";
            Assert.True(Ok<bool>(controller.PostRenameProfile(rename)));

            // A duplicate of "Renamed" is named "Renamed (1)" and becomes active.
            var copy = Ok<Profile>(controller.PostDuplicateProfile(rename));
            Assert.Equal("Renamed (1)", copy.Name);
            Assert.Equal(copy.ProfileId, Ok<Profile>(controller.Get(keyboard.Handle)).ProfileId);

            Assert.True(Ok<bool>(controller.PostDeleteProfile(copy)));
            Assert.Equal(first.ProfileId, Ok<Profile>(controller.Get(keyboard.Handle)).ProfileId);
            // After the delete the list holds the original two profiles in creation order; second
            // kept its id through the rename.
            Assert.Equal(new[] { first.ProfileId, second.ProfileId }, Ok<List<Profile>>(controller.GetProfiles(keyboard.Handle)).Select(x => x.ProfileId));
            // Every mapping update reported during this test was for the keyboard's handle.
            Assert.Equal(new[] { keyboard.Handle }, ((MappingsCheckerSpy)_container.GetInstance<IMappingsChecker>()).Updated.Distinct());
        }

        [Fact]
        public void ProfileControllerKeepsTheLastProfileAndRefusesAnUnknownDevice()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            var controller = _container.GetInstance<ProfileController>();
            SignIn();
            var only = Ok<Profile>(controller.Post(keyboard));

            // The result is not checked; what matters is that the device's only profile survives
            // the delete.
            controller.PostDeleteProfile(only);

            Assert.Equal(only.ProfileId, Assert.Single(Ok<List<Profile>>(controller.GetProfiles(keyboard.Handle))).ProfileId);
            // No simulated device has this handle, so the controller cannot find a device instance
            // and returns the exact message.
            Assert.Equal("Device instance is null.", Error(controller.GetCount(0x7777)));
        }

        [Fact]
        public void FeatureModeControllerSetsTheModeOnTheDevice()
        {
            var keyboard = Keyboard;
            var controller = _container.GetInstance<FeatureModeController>();

            // Put changes the device's feature mode and answers true.
            Assert.True(Ok<bool>(controller.Put(new FeatureMode { Device = keyboard, Mode = Mode.DRIVER })));

            var applied = new FeatureMode { Device = keyboard };
            // The mode is read back through the device feature resolver, not the controller, so it
            // shows the value reached the device layer.
            Assert.True(_container.GetInstance<IDeviceFeatureResolver<FeatureMode>>().Get(ref applied));
            Assert.Equal(Mode.DRIVER, applied.Mode);
            // EndsWith is used because the message carries a prefix before this text.
            Assert.EndsWith("Feature instance is null.", Error(controller.Put(null)));
        }

        [Fact]
        public void DeviceModeGivesAKeyboardWithoutProfilesADefaultOne()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            var profiles = _container.GetInstance<ProfileController>();
            SignIn();
            // Storage was cleared before sign-in, so the keyboard starts with no profiles.
            Assert.Equal(0, Ok<int>(profiles.GetCount(keyboard.Handle)));

            Assert.True(Ok<bool>(_container.GetInstance<FeatureModeController>().Put(new FeatureMode { Device = keyboard, Mode = Mode.DEVICE })));

            // Switching to device mode created exactly one profile.
            Assert.Equal(1, Ok<int>(profiles.GetCount(keyboard.Handle)));
        }

        [Fact]
        public void UISettingsControllerAddsChangesAndDeletesASetting()
        {
            var keyboard = Keyboard;
            var controller = _container.GetInstance<UISettingsController>();
            // The collection initializer adds the setting to the Settings list the object already
            // holds.
            var added = new UISettings { Device = keyboard, Settings = { new UISetting { Property = "profile-tests.tab", Value = 1 } } };
            var changed = new UISettings { Device = keyboard, Settings = { new UISetting { Property = "profile-tests.tab", Value = 3 } } };

            Assert.True(Ok<bool>(controller.Post(added)));
            Assert.True(Ok<bool>(controller.Put(changed)));
            // Put replaced the value 1 with 3 for the same property.
            Assert.Equal(3, Ok<UISettings>(controller.Get(keyboard.Handle)).Settings.Single(x => x.Property == "profile-tests.tab").Value);

            // A property is added once; one that is gone can't be changed.
            Assert.False(Ok<bool>(controller.Post(added)));
            // Deleting takes the property out, so the Put below has nothing to change.
            Assert.True(Ok<bool>(controller.PostDeleteUISettings(changed)));
            // The failure is a 500 whose message starts with "Set failed".
            Assert.StartsWith("Set failed", Error(controller.Put(changed)));
        }

        [Fact]
        public void OnBoardMemControllerReturnsWhatWasPutOnTheMouse()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<OnBoardMemController>();

            // The values are put on the mouse and then read back through Get.
            Assert.True(Ok<bool>(controller.Put(new OnBoardMem { Device = mouse, MaxProfiles = 5, AvailableMemory = 12.5 })));

            var read = Ok<OnBoardMem>(controller.Get(mouse.Handle));
            Assert.Equal(5, read.MaxProfiles);
            Assert.Equal(12.5, read.AvailableMemory);
            // An unknown handle gives a 500 whose message ends with the device-not-found text.
            Assert.EndsWith("Device instance is null.", Error(controller.Get(0x7777)));
        }

        // 161: a record read back from XML or deep-copied equals its source, a zero MaxProfiles
        // included.
        [Fact]
        public void OnBoardMemReadBackOrCopiedEqualsItsSource()
        {
            // MaxProfiles is zero on purpose and one slot carries a profile, so both the value and
            // the slot list take part in the comparison.
            var source = new OnBoardMem { MaxProfiles = 0, OnBoardMemSlots = { new OnBoardMemSlot { Index = 1, Profile = new Profile { ProfileId = Guid.NewGuid(), Name = "slot" } } } };
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(OnBoardMem));
            var writer = new StringWriter();
            serializer.Serialize(writer, source);

            // A round trip through XmlSerializer must give back 0, not some other value.
            Assert.Equal(0, ((OnBoardMem)serializer.Deserialize(new StringReader(writer.ToString()))).MaxProfiles);
            // Assert.Equal uses OnBoardMem's own equality, so the clone must match the source in
            // every compared member.
            Assert.Equal(source, source.Clone());
        }

        // A profile written into an on-board slot keeps its own sensitivity, stages, brightness and
        // mappings until the slot is deleted; a reset empties the memory.
        [Fact]
        public void OnBoardMemSlotKeepsItsProfileSettingsUntilDeletedAndResetEmptiesIt()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<OnBoardMemController>();
            var profile = new Profile { ProfileId = Guid.NewGuid(), Name = "on board", Device = mouse };

            // PostAddProfile answers with the slot index used, here the 3 that was asked for.
            Assert.Equal(3, Ok<int>(controller.PostAddProfile(mouse.Handle, new OnBoardMemSlot { Index = 3, Profile = profile })));
            Assert.Equal(profile.ProfileId, Ok<OnBoardMemSlot>(controller.PostGetProfile(mouse.Handle, 3)).Profile.ProfileId);
            // The same action name takes a DPI here and a DPIStages on the next line; both are
            // stored for slot 3.
            Assert.True(Ok<bool>(controller.PostSetProfileDPIStages(mouse.Handle, 3, "id", new DPI { X = 800, Y = 900 })));
            Assert.True(Ok<bool>(controller.PostSetProfileDPIStages(mouse.Handle, 3, "id", new DPIStages { Stages = { new DPIStage { X = 400, Y = 400 } }, Active = 0 })));
            Assert.True(Ok<bool>(controller.PostSetProfileLedBrightness(mouse.Handle, 3, "id", new LedBrightness { Brightness = 60 })));
            Assert.True(Ok<bool>(controller.PostSetProfileMappings(mouse.Handle, 3, "id", new Mappings { MappingList = { new Mapping { IsHyperShift = true } } })));

            // The u suffix is needed because DPI and LED values are uint and Assert.Equal must
            // compare the same type.
            Assert.Equal(900u, Ok<DPI>(controller.PostGetProfileDPI(mouse.Handle, 3)).Y);
            Assert.Equal(400u, Ok<DPIStages>(controller.PostGetProfileDPIStages(mouse.Handle, 3)).Stages.Single().X);
            Assert.Equal(60u, Ok<LedBrightness>(controller.PostGetProfileLedBrightness(mouse.Handle, 3)).Brightness);
            Assert.True(Ok<Mappings>(controller.PostGetProfileMappings(mouse.Handle, 3, new Mappings())).MappingList.Single().IsHyperShift);

            // Deleting slot 3 removes its profile together with every setting stored for it.
            Assert.True(Ok<bool>(controller.PostDeleteProfile(mouse.Handle, 3, "id")));
            // After the delete, reading the slot's DPI fails with a message starting
            // "GetProfileDPI failed".
            Assert.StartsWith("GetProfileDPI failed", Error(controller.PostGetProfileDPI(mouse.Handle, 3)));
            // A profile is put back in slot 1 so the reset has something to empty.
            controller.PostAddProfile(mouse.Handle, new OnBoardMemSlot { Index = 1, Profile = profile });
            Assert.True(Ok<bool>(controller.Reset(mouse.Handle)));
            Assert.Empty(Ok<OnBoardMem>(controller.Get(mouse.Handle)).OnBoardMemSlots);
            // This action's message starts with a lower-case "device", unlike the other
            // controllers.
            Assert.Equal("device instance is null.", Error(controller.PostAddProfile(0x7777, new OnBoardMemSlot())));
        }

        // The size of a macro is that of the one the macro manager keeps; a slot profile whose
        // mappings play a macro is valid only while that macro is on board.
        [Fact]
        public void OnBoardMacroIsListedWithTheSlotProfilesPlayingItUntilRemoved()
        {
            var mouse = Mouse;
            var controller = _container.GetInstance<OnBoardMemController>();
            SignIn();
            // Three macro events; the size check below expects three times the size of one event.
            var macro = new Macro { Guid = Guid.NewGuid(), Name = "combo", MacroEvents = { new MacroEvent(), new MacroEvent(), new MacroEvent() } };
            var macros = _container.GetInstance<IMacroManager>();
            Assert.True(macros.Add(macro));
            var profile = new Profile { ProfileId = Guid.NewGuid(), Name = "macro slot", Device = mouse };
            // No index is given, so the index the controller picks is taken from the answer and
            // used for every later call.
            var index = Ok<int>(controller.PostAddProfile(mouse.Handle, new OnBoardMemSlot { Profile = profile }));
            // The mapping plays the macro by its Guid, which ties this slot profile to the macro.
            controller.PostSetProfileMappings(mouse.Handle, index, "id", new Mappings { MappingList = { new Mapping { MacroGroup = new MacroGroup { Id = macro.Guid } } } });

            try
            {
                // The size is taken from the macro the manager keeps, since only the Guid is
                // passed; the last argument compares to six decimal places, e.g. 3 events ×
                // MacroEventSize.
                Assert.Equal(3 * SimulatedOnBoardMem.MacroEventSize, Ok<double>(controller.PostGetMacroSize(mouse.Handle, new Macro { Guid = macro.Guid })), 6);
                // Before the macro is on board, the profile that plays it fails validation.
                Assert.StartsWith("ValidateMappings failed", Error(controller.PostValidateMappings(mouse.Handle, profile)));
                Assert.True(Ok<bool>(controller.PostAddMacroData(mouse.Handle, macro)));
                Assert.True(Ok<bool>(controller.HasMacro(mouse.Handle, macro.Guid)));
                Assert.True(Ok<bool>(controller.PostValidateMappings(mouse.Handle, profile)));
                // Exactly one on-board macro is listed, and its profile list holds the slot
                // profile that plays it.
                var listed = Assert.Single(Ok<List<OnBoardMacro>>(controller.PostGetMacroProfileList(mouse.Handle)));
                Assert.Equal(profile.ProfileId, Assert.Single(listed.OnBoardProfiles).ProfileId);

                Assert.True(Ok<bool>(controller.PostRemoveMacroData(mouse.Handle, macro)));
                Assert.False(Ok<bool>(controller.HasMacro(mouse.Handle, macro.Guid)));
            }
            finally
            {
                // Removes the macro from the macro manager even when an assertion above fails.
                macros.Delete(macro);
            }
        }

        // The keyboard's key reports gaming mode (331's callback, relayed by 004) and 334's
        // GamingMode feature reads and writes it, per profile.
        [Fact]
        public void GamingModeIsKeptPerProfileAndSwitchedByTheKeyboardKey()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            SignIn();
            var profiles = _container.GetInstance<ProfileController>();
            // The feature is resolved as its concrete type and used through
            // IFeatureResolver<GamingMode>.
            IFeatureResolver<GamingMode> feature = _container.GetInstance<CharlotteFeatureImpl>();
            var first = Ok<Profile>(profiles.Post(keyboard));

            // Set while the first profile is active, so the On state and DisableAltTabState 1
            // belong to it.
            Assert.True(feature.Set(new GamingMode { Device = keyboard, State = GamingModeState.On, DisableAltTabState = 1 }));
            // A second profile is made active; the read below shows it starts with gaming mode
            // Off.
            Ok<Profile>(profiles.Post(keyboard));
            var read = new GamingMode { Device = keyboard };
            Assert.True(feature.Get(ref read));
            Assert.Equal(GamingModeState.Off, read.State);

            ((GameModeCallbackHandler)_container.GetInstance<IGameModeCallback>()).GameModeStateChange(keyboard.Handle, true);
            // A fresh object each time, so a value left from the previous read cannot pass the
            // check.
            read = new GamingMode { Device = keyboard };
            Assert.True(feature.Get(ref read));
            // The key's callback turned gaming mode on for the active (second) profile.
            Assert.Equal(GamingModeState.On, read.State);

            // Switching back to the first profile, after the next settings load, gives its own.
            Assert.True(Ok<bool>(profiles.Put(first)));
            // The reload makes the service read the first profile's stored record back.
            Raise(_container.GetInstance<IAccounts>(), nameof(IAccounts.OnPreLoadUserSettings));
            read = new GamingMode { Device = keyboard };
            Assert.True(feature.Get(ref read));
            // Both values are compared at once; 1u is needed because DisableAltTabState is a uint.
            Assert.Equal(new object[] { GamingModeState.On, 1u }, new object[] { read.State, read.DisableAltTabState });
        }

        // A stored gaming-mode record that cannot be read is replaced by the defaults, so the
        // keyboard key still switches gaming mode for that profile.
        [Fact]
        public void AnUnreadableGamingModeRecordGivesWayToTheDefaults()
        {
            var keyboard = Keyboard;
            FreshDeviceStorage(keyboard);
            SignIn();
            var profile = Ok<Profile>(_container.GetInstance<ProfileController>().Post(keyboard));
            var read = new GamingMode { Device = keyboard };
            // The file where the profile's gaming-mode feature is stored: the feature's storage
            // folder for this profile plus the feature id and ".xml".
            var file = Path.Combine(SettingsFolder(_container.GetInstance<Utility>().GetFeatureStoragePath(read, profile.ProfileId.ToString())), read.Feature.Id + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // An unclosed element, which XmlSerializer cannot read.
            File.WriteAllText(file, "<GamingMode>");
            // A different load stage from the one SignIn announces, so the stored record is read
            // again.
            Raise(_container.GetInstance<IAccounts>(), nameof(IAccounts.OnInitLoadUserSettings));

            ((GameModeCallbackHandler)_container.GetInstance<IGameModeCallback>()).GameModeStateChange(keyboard.Handle, true);
            // Reading still succeeds, and the key's state is On rather than failing on the bad
            // file.
            Assert.True(((IFeatureResolver<GamingMode>)_container.GetInstance<CharlotteFeatureImpl>()).Get(ref read));
            Assert.Equal(GamingModeState.On, read.State);
        }

        [Fact]
        public void GameManagerAddsAUserGameAndLinksItToAProfile()
        {
            // Kept under a "user" folder, outside the "games" folder the scanner searches.
            var exe = NewFile(Path.Combine("user", "Racer.exe"));
            var controller = _container.GetInstance<GameManagerController>();
            SignIn();

            Assert.Equal(GameScannerErrorCodeEnum.GS_SUCCESS, Ok<GameScannerErrorCodeEnum>(controller.AddGameToUserGameList(exe)));

            var game = Assert.Single(Ok<List<GameSignatureInfo>>(controller.GetUserGameList()));
            // The display name is the file name without its extension, and LaunchExe is the full
            // path given.
            Assert.Equal("Racer", game.DisplayName);
            Assert.Equal(exe, game.LaunchExe);
            var profile = new Profile { ProfileId = Guid.NewGuid(), Name = "racing", Device = Mouse };
            Assert.True(Ok<bool>(controller.LinkGameToProfile(game.EntryGUID, profile)));
            // A profile is linked by id, so the query passes the profile's Guid.
            var linked = Ok<IList<GameSignatureInfo>>(controller.GetGamesLinkedToProfile(profile.ProfileId));
            Assert.Equal(game.EntryGUID, Assert.Single(linked).EntryGUID);

            // The same executable is not listed twice, and a profile is not linked twice.
            Assert.Equal(GameScannerErrorCodeEnum.GS_USER_LIST_ITEM_FOUND, Ok<GameScannerErrorCodeEnum>(controller.AddGameToUserGameList(exe)));
            // Linking the same profile twice answers false rather than failing.
            Assert.False(Ok<bool>(controller.LinkGameToProfile(game.EntryGUID, profile)));
            // Unlinking takes the game off every profile.
            Assert.True(Ok<bool>(controller.UnLinkGameToAllProfiles(game.EntryGUID)));
        }

        [Fact]
        public void GameManagerSwitchToAProfileOfAnotherDeviceFreesTheOldDevice()
        {
            var exe = NewFile(Path.Combine("user", "Flyer.exe"));
            var controller = _container.GetInstance<GameManagerController>();
            SignIn();
            Assert.Equal(GameScannerErrorCodeEnum.GS_SUCCESS, Ok<GameScannerErrorCodeEnum>(controller.AddGameToUserGameList(exe)));
            // Single by LaunchExe picks out this test's game even if the list holds others.
            var game = Ok<List<GameSignatureInfo>>(controller.GetUserGameList()).Single(x => x.LaunchExe == exe);
            var mouseProfile = new Profile { ProfileId = Guid.NewGuid(), Name = "flying", Device = Mouse };
            var keyboardProfile = new Profile { ProfileId = Guid.NewGuid(), Name = "flying keys", Device = Keyboard };
            Assert.True(Ok<bool>(controller.LinkGameToProfile(game.EntryGUID, mouseProfile)));

            // After the game moves to a keyboard profile, a mouse profile can be linked again.
            Assert.True(Ok<bool>(controller.SwitchToNewProfile(game.EntryGUID, mouseProfile.ProfileId, keyboardProfile)));
            // After the switch the mouse profile is no longer linked, so a new mouse profile can
            // be linked.
            Assert.True(Ok<bool>(controller.LinkGameToProfile(game.EntryGUID, new Profile { ProfileId = Guid.NewGuid(), Name = "flying again", Device = Mouse })));
            Assert.True(Ok<bool>(controller.UnLinkGameToAllProfiles(game.EntryGUID)));
        }

        [Fact]
        public void GameManagerScanListsTheExecutablesOfTheScanFolderUntilCleared()
        {
            // Two executables at different depths; the text file must not be listed.
            NewFile(Path.Combine("games", "Arena", "arena.exe"));
            NewFile(Path.Combine("games", "Puzzle", "bin", "puzzle.exe"));
            NewFile(Path.Combine("games", "Puzzle", "readme.txt"));
            var controller = _container.GetInstance<GameManagerController>();

            // Sign-in connects the game scanner, which starts a scan.
            SignIn();

            // The scan runs on its own after sign-in, so the list is polled until it holds two
            // games.
            var games = WaitFor(() => Ok<IEnumerable<GameSignatureInfo>>(controller.GetAllLocalGames()).ToList(), list => list.Count == 2);
            // The display names come from the executables, not from their folders ("Arena",
            // "Puzzle"), and are sorted so scan order does not matter.
            Assert.Equal(new[] { "arena", "puzzle" }, games.Select(x => x.DisplayName).OrderBy(x => x));
            // Stopping the scan before the clear keeps a running scan from adding games back.
            Assert.True(Ok<bool>(controller.StopScan()));

            Assert.Equal(GameScannerErrorCodeEnum.GS_SUCCESS, Ok<GameScannerErrorCodeEnum>(controller.ClearLocalGameList()));
            // After the clear, the local list is empty.
            Assert.Empty(Ok<IEnumerable<GameSignatureInfo>>(controller.GetAllLocalGames()));
        }

        [Fact]
        public void GlobalAppSettingsKeepChromaStudioSwitchAcrossASettingsLoad()
        {
            var controller = _container.GetInstance<GlobalAppSettingsController>();
            SignIn();

            try
            {
                // Enabling succeeds and is visible at once through Get.
                Assert.True(Ok<bool>(controller.SetEnableChromaStudio(true)));
                Assert.True(Ok<GlobalAppSettings>(controller.Get()).IsChromaStudioEnabled);

                // The next settings load reads the stored file again.
                Raise(_container.GetInstance<IAccounts>(), nameof(IAccounts.OnPreLoadUserSettings));
                // Still on after the reload, so the setting was written to the stored file.
                Assert.True(Ok<GlobalAppSettings>(controller.Get()).IsChromaStudioEnabled);
            }
            finally
            {
                // Turned off even when an assertion fails, since global settings outlive this
                // container.
                controller.SetEnableChromaStudio(false);
            }
        }

        [Fact]
        public void ChromaSdkSupportedDevicesAreTheConnectedDevicesOfTheAppsTypes()
        {
            var features = _container.GetInstance<Common.Configurator.IFeatureManager>();
            // Only device instances whose product has the Chroma SDK feature, according to the
            // feature manager.
            var chroma = _container.GetAllInstances<IDeviceInstance>().Where(x => features.HasFeature(x.Product_ID, Contract.ChromaSDKLib.ChromaSDK._id)).ToList();
            Assert.NotEmpty(chroma);
            // The app is connected with the distinct device types of those instances, so it asks
            // for every type they cover.
            RzAPIChromaSDK.ChromaSDKAPI.AppConnected("types-test.exe", "", "Types", "", "", "", RzAPIChromaSDK.ChromaSDKAPI.CATEGORY_GAME, chroma.Select(x => (int)x.Type).Distinct().ToArray());
            var manager = _container.GetInstance<Common.ChromaSDKLib.IChromaSDKManager>();
            // Called before the query below, which reads the supported devices for the app.
            manager.GetChromaSDK();

            // Both sides are sorted, so only the set of names counts, not their order.
            Assert.Equal(chroma.Select(x => x.Name).OrderBy(x => x), manager.GetSupportedChromaDevices("types-test.exe").OrderBy(x => x));
        }
    }
}
