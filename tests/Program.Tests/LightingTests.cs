/*
 * Builds the lighting side of the service in a SimpleInjector container, with simulated devices,
 * an offline account and test doubles for the mappings checker and dummy devices. The tests then
 * drive the lighting controllers, feature resolvers, the Chroma SDK manager and the light pack
 * switch the way the client and the game manager would. Results are checked through the Web API
 * result types with the Ok and Error helpers, and through the live preview frame of a device.
 * Tests that store features call SignIn first and create their profiles with NewProfile, so
 * Dispose removes the stored folders. Light packs and the Chroma Studio setting are reset in
 * finally blocks.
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
using ChromaEngine;
using Common.BrisaRia.Accounts;
using Common.ChromaSDKLib;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.GlobalAppSettingsLib;
using Common.Host;
using Common.Internal;
using Common.LightingLib;
using Common.MappingsLib;
using Common.ProfileLib;
using Common.Storage;
using Contract.BasicLightingEffectsLib;
using Contract.Central;
using Contract.ChromaSDKLib;
using Contract.Common;
using Contract.LedBrightnessLib;
using Contract.LedPowerStateLib;
using Contract.LightingEffectsLib;
using Contract.LogoLightingEffectLib;
using Contract.MappingsLib;
using Controller.BasicLightingEffectsLib;
using Controller.Controller.ChromaSDKLib;
using Controller.LightingEffectsLib;
using Controller.LogoLightingEffectLib;
using DeviceSimulator;
using Hub.LightingEffects;
using Resolver;
using RzAPIChromaSDK;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // The lighting engine, the Chroma SDK runtime stand-in, the controllers' handle caches and the
    // global app settings are process-wide, so these tests run one after another.
    [CollectionDefinition("Lighting engine", DisableParallelization = true)]
    public class LightingEngineCollection { }

    [Collection("Lighting engine")]
    public class LightingTests : IDisposable
    {
        /// <summary>
        /// Overrides the dummy device manager with one that offers no devices, so only detected
        /// devices join the list that Mouse and the keyboard lookup search.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // 307's MappingsChecker needs the updater, macro and keymap resolvers, which are not part
        // of the lighting jobs; the lighting controller only tells it that mappings may be stale.
        class MappingsCheckerSpy : IMappingsChecker
        {
            /// <summary>
            /// Each handle passed to MappingSettingsUpdated, in call order and with repeats kept.
            /// </summary>
            public readonly List<long> Updated = new List<long>();
            /// <summary>
            /// The spy never raises this event.
            /// </summary>
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { Updated.Add(handle); }
            /// <summary>
            /// Validation returns true and leaves the list as given, so any mappings pass.
            /// </summary>
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        /// <summary>
        /// Collects the log lines; the unknown pack test reads them to check the messages of a
        /// failed switch.
        /// </summary>
        readonly ListLogger _logger = new ListLogger();
        /// <summary>
        /// xUnit makes a new LightingTests per test, so each test gets a freshly built container.
        /// </summary>
        readonly Container _container;
        /// <summary>
        /// Folders a test may write to; Dispose deletes those that exist.
        /// </summary>
        readonly List<string> _folders = new List<string>();

        // The lighting side of the service as the host joins it: the packages of the lighting
        // parts, the storage, settings, profile and device parts they stand on, the device and
        // lighting engine stand-ins, and what the host registers itself.
        public LightingTests()
        {
            var container = new Container();
            // Registered before the packages, so their components that take an ITextLogger receive
            // this one.
            container.RegisterSingleton<ITextLogger>(_logger);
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
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.LinkedGameLib.LinkedGamesResolverPackage).Assembly,
                typeof(LightingPackage).Assembly,
                typeof(Resolver.Storage.Lighting.LightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.BasicLighting.BasicLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LogoLighting.LogoLightingDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LedBrightnessLib.LedBrightnessDataResolverPackage).Assembly,
                typeof(LightingEffectsControllerPackage).Assembly,
                typeof(BasicLightingEffectsControllerPackage).Assembly,
                typeof(LogoLightingEffectControllerPackage).Assembly,
                typeof(Common.LightPacSwitchHandlerLib.LightPacEventHandlerPackage).Assembly,
                typeof(LightingEffectsHubPackage).Assembly,
                typeof(ChromaSDKPackage).Assembly,
                typeof(Common.ChromaSDKWrapperLib.ChromaSDKWrapperPackage).Assembly,
                typeof(ChromaSDKControllerPackage).Assembly,
                typeof(CLightingPackage).Assembly,
                typeof(LightingEnginePackage).Assembly,
            });
            // SystemEventsHandler is created once as a singleton and served for ISystemEvents
            // through this registration.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            // Registered while overriding is still off, so a second registration of
            // IMappingsChecker would make the container throw instead of silently replacing this
            // spy.
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            // From here on, registering a service again replaces the earlier registration instead
            // of throwing. The next line relies on this to replace any dummy device manager
            // already registered.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            _container = container;

            // Detection reports the simulated devices; the engine takes them on.
            container.GetInstance<IDeviceDetection>();
            container.GetInstance<IChromaLightingState>();
        }

        public void Dispose()
        {
            // Deletion is recursive. Folders that were never created are skipped, so a test that
            // stored nothing does not fail here.
            foreach (var folder in _folders.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Returns the connected Device with the simulated mouse's handle. Single throws if it is
        /// missing or listed twice, which fails the test before any lighting call.
        /// </summary>
        Device Mouse => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        // A new profile of the device whose stored features the test removes at its end.
        Profile NewProfile(Device device)
        {
            // A new Guid per call keeps each test's feature folder apart from those of earlier
            // runs.
            var profile = new Profile { ProfileId = Guid.NewGuid(), Device = device, Name = "lighting test" };
            var root = ((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot;
            // The folder is recorded before anything is stored, so Dispose removes it even when
            // the test fails halfway.
            _folders.Add(Path.Combine(root, _container.GetInstance<Utility>().GetFeatureStoragePath(device, profile.ProfileId.ToString())));
            return profile;
        }

        // The account service loads the user's settings after the sign-in; the offline stand-in
        // signs in without announcing that, so the test announces it as the service does.
        IGlobalAppSettings SignIn()
        {
            var accounts = _container.GetInstance<IAccounts>();
            var settings = _container.GetInstance<IGlobalAppSettings>();
            accounts.TryLogin();
            // Looks up the non-public instance field named after the event, which is the backing
            // delegate of a field-like event. If it is absent or has no handlers, nothing is
            // raised.
            var loaded = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loaded?.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
            // Every signed-in test starts with Chroma Studio off; the quick effect test shows that
            // a quick effect is not applied while it is on.
            settings.SetEnableChromaStudio(false);
            return settings;
        }

        static T Ok<T>(IHttpActionResult result)
        {
            // IsType checks the exact type, so asking for the wrong T fails. For example,
            // PostAppState has to be read as Ok<bool?>, not Ok<bool>.
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        static string Error(IHttpActionResult result)
        {
            // The controllers report failures as negotiated string content with status 500; the
            // message is returned for the test to compare.
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        static RzColor Rgb(byte red, byte green, byte blue) => new RzColor { Red = red, Green = green, Blue = blue };

        List<FramePixel> Frame(Device device)
        {
            // The frame the engine currently shows for the device.
            var pixels = _container.GetInstance<ILivePreview>().GetFrame(device);
            // Guards the Assert.All checks on the frame, which would pass on an empty list.
            Assert.NotEmpty(pixels);
            return pixels;
        }

        [Fact]
        public void ChromaSdkControllerSwitchesAnAppTheSdkListsAndRefusesAnUnknownOne()
        {
            // Registers the app with the SDK runtime; this state lasts for the whole process, so
            // later tests also see the app.
            ChromaSDKAPI.AppConnected("lighting-test.exe", @"C:\Games\lighting-test.exe", "Lighting Test", "A game", "Ixtelin", "www.example.com", ChromaSDKAPI.CATEGORY_GAME, new[] { 1, 2 });
            var controller = _container.GetInstance<ChromaSDKController>();

            // Switches the app off through the controller before reading the list back.
            Assert.True(Ok<bool?>(controller.PostAppState("lighting-test.exe", false)));

            var app = Ok<ChromaSDK>(controller.GetChromaSDK()).ChromaApplications.Single(x => x.Id == "lighting-test.exe");
            Assert.False(app.Enabled);
            Assert.Equal("Lighting Test", app.Title);
            Assert.Equal(ApplicationType.Game, app.AppType);
            Assert.Equal(new[] { 1, 2 }, app.SupportedDeviceTypes);

            // An id the SDK never listed gives an error result instead of false.
            Assert.Equal("Failed to set app status.", Error(controller.PostAppState("not-registered.exe", true)));
        }

        [Fact]
        public void ChromaSdkAppListWithAnUnknownIdChangesNothing()
        {
            ChromaSDKAPI.AppConnected("first.exe", "", "First", "", "", "", ChromaSDKAPI.CATEGORY_APPLICATION, new int[0]);
            ChromaSDKAPI.AppConnected("second.exe", "", "Second", "", "", "", ChromaSDKAPI.CATEGORY_APPLICATION, new int[0]);
            var manager = _container.GetInstance<IChromaSDKManager>();
            // Keeps only the two ids this test added, in list order, so apps connected by other
            // tests do not change the comparison.
            Func<List<string>> order = () => manager.GetChromaSDK().ChromaApplications.Select(x => x.Id).Where(x => x == "first.exe" || x == "second.exe").ToList();
            var before = order();

            // The list is refused as a whole when it names an unknown id: the call returns false
            // and the order stays as it was, even though second.exe is known.
            Assert.False(manager.SetApplicationList(new List<string> { "second.exe", "unknown.exe" }));
            Assert.Equal(before, order());

            // With only known ids, the order given becomes the SDK's order.
            Assert.True(manager.SetApplicationList(new List<string> { "second.exe", "first.exe" }));
            Assert.Equal(new[] { "second.exe", "first.exe" }, order());
        }

        [Fact]
        public void BasicLightingPutIsAppliedStoredAndReturned()
        {
            SignIn();
            var mouse = Mouse;
            var profile = NewProfile(mouse);
            var controller = _container.GetInstance<BasicLightingEffectsController>();
            var item = new BasicLightingEffects { Profile = profile };
            item.Effects.Add(new BasicLightingEffect { RegionId = 0, Effect = "static", Colors = { Rgb(0xFF, 0, 0) } });

            // Put applies the effect to the device and stores it under the profile.
            Assert.True(Ok<bool>(controller.Put(item)));

            // Same, not Equal: Get hands back the instance that was put, not a copy.
            Assert.Same(item, Ok<BasicLightingEffects>(controller.Get(mouse.Handle)));
            Assert.All(Frame(mouse), pixel => Assert.Equal(Rgb(0xFF, 0, 0), pixel.Color));
            // Post with only the profile reads the effects back from storage, which shows they
            // were written there and not just kept in memory.
            var stored = Ok<BasicLightingEffects>(controller.Post(new BasicLightingEffects { Profile = profile }));
            Assert.Equal(Rgb(0xFF, 0, 0), stored.Effects.Single().Colors.Single());
        }

        [Fact]
        public void BasicLightingEffectsEqualTheirClone()
        {
            var item = new BasicLightingEffects();
            item.Effects.Add(new BasicLightingEffect { RegionId = 0, Effect = "static", Colors = { Rgb(0xFF, 0, 0) } });

            // Clone returns another instance, so this passes only if Equals compares the effects'
            // contents.
            Assert.Equal(item, item.Clone());
        }

        [Fact]
        public void LogoLightingPutIsAppliedStoredAndReturned()
        {
            SignIn();
            var mouse = Mouse;
            var profile = NewProfile(mouse);
            var controller = _container.GetInstance<LogoLightingEffectController>();
            var item = new LogoLightingEffect { Profile = profile, Effect = "breathing", Colors = { Rgb(0, 0, 0xFF) } };

            Assert.True(Ok<bool>(controller.Put(item)));

            Assert.Same(item, Ok<LogoLightingEffect>(controller.Get(mouse.Handle)));
            var applied = new LogoLightingEffect { Device = mouse };
            // Reads the effect the device actually runs, separately from what the controller hands
            // back.
            Assert.True(_container.GetInstance<IDeviceFeatureResolver<LogoLightingEffect>>().Get(ref applied));
            Assert.Equal("breathing", applied.Effect);
            var stored = Ok<LogoLightingEffect>(controller.Post(new LogoLightingEffect { Profile = profile }));
            Assert.Equal("breathing", stored.Effect);
            Assert.Equal(Rgb(0, 0, 0xFF), stored.Colors.Single());
        }

        // A profile switch re-applies the logo effect only when the stored one differs
        // (LogoLightingDataResolver), so a copy with the same colours in its own list is equal.
        [Fact]
        public void ALogoEffectEqualsItsCopyAndHashesAlike()
        {
            var item = new LogoLightingEffect { Effect = "static", Colors = { Rgb(0, 0, 0xFF) } };
            // The copy holds its own colour list, so equality has to compare list contents, not
            // list references.
            var copy = item.Clone();

            Assert.True(item.Equals(copy));
            // Equal objects must hash alike for hash-based collections to treat them as one.
            Assert.Equal(item.GetHashCode(), copy.GetHashCode());
            // The same effect name with another colour is not equal.
            Assert.False(item.Equals(new LogoLightingEffect { Effect = "static", Colors = { Rgb(0xFF, 0, 0) } }));
        }

        [Fact]
        public void LightingEffectsPutOfAQuickEffectIsAppliedStoredAndReturned()
        {
            SignIn();
            var mouse = Mouse;
            var profile = NewProfile(mouse);
            var controller = _container.GetInstance<LightingEffectsController>();
            // Mode "basic" marks a quick effect.
            var item = new LightingEffects { Mode = "basic", Effect = "static", Colors = { Rgb(0, 0xFF, 0) }, Devices = { mouse }, Profiles = { profile } };

            Assert.True(Ok<bool>(controller.Put(item)));

            Assert.Same(item, Ok<LightingEffects>(controller.Get(mouse.Handle)));
            Assert.All(Frame(mouse), pixel => Assert.Equal(Rgb(0, 0xFF, 0), pixel.Color));
            // Post reads the stored effect for the given device and profile.
            var stored = Ok<LightingEffects>(controller.Post(new LightingEffects { Devices = { mouse }, Profiles = { profile } }));
            Assert.Equal("static", stored.Effect);
            Assert.Equal(Rgb(0, 0xFF, 0), stored.Colors.Single());
        }

        [Fact]
        public void LightingEffectsPutForTwoDevicesKeepsEachDevicesOwnProfile()
        {
            SignIn();
            var mouse = Mouse;
            // The second simulated device, found the same way as Mouse.
            var keyboard = _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.CharlotteKeyboard.Handle).Device;
            var mouseProfile = NewProfile(mouse);
            var keyboardProfile = NewProfile(keyboard);
            var controller = _container.GetInstance<LightingEffectsController>();
            // Devices and profiles are paired by position: the first profile belongs to the mouse
            // and the second to the keyboard.
            var item = new LightingEffects { Mode = "basic", Effect = "static", Colors = { Rgb(0, 0, 0xFF) }, Devices = { mouse, keyboard }, Profiles = { mouseProfile, keyboardProfile } };

            Assert.True(Ok<bool>(controller.Put(item)));

            // Each device's Get reports only its own profile, not both.
            Assert.Equal(mouseProfile.ProfileId, Ok<LightingEffects>(controller.Get(mouse.Handle)).Profiles.Single().ProfileId);
            Assert.Equal(keyboardProfile.ProfileId, Ok<LightingEffects>(controller.Get(keyboard.Handle)).Profiles.Single().ProfileId);
        }

        [Fact]
        public void LightingEffectsHubGetListFramePixelShowsWhatTheDeviceRuns()
        {
            var mouse = Mouse;
            var applied = new LightingEffects { Effect = "static", Colors = { Rgb(0x10, 0x20, 0x30) }, Devices = { mouse } };
            // Setting through the device resolver applies the effect without a controller or
            // profile, so this test needs no sign-in.
            Assert.True(_container.GetInstance<IDeviceFeatureResolver<LightingEffects>>().Set(applied));

            var pixels = _container.GetInstance<LightingEffectsHub>().GetListFramePixel(mouse);

            Assert.NotEmpty(pixels);
            Assert.All(pixels, pixel => Assert.Equal(Rgb(0x10, 0x20, 0x30), pixel.Color));
            // A handle that is not connected gives an empty list rather than an exception.
            Assert.Empty(_container.GetInstance<LightingEffectsHub>().GetListFramePixel(new Device { Handle = 0x7777 }));
        }

        [Fact]
        public void LightPacSwitchOnAGameEventAppliesThePackAndMakesItActive()
        {
            var settings = SignIn();
            var mouse = Mouse;
            // Of the registered light pack resolvers, the one whose Id is 0 holds the saved packs.
            var packs = _container.GetInstance<IEnumerable<IDataLightingResolver>>().Single(x => x.Id == 0);
            var pack = new LightingEffects { Mode = "advanced", Name = "Game pack", Effect = "static", Colors = { Rgb(0xFF, 0xFF, 0) }, Devices = { mouse } };
            Assert.True(packs.SaveLightPac(pack));
            // A second pack, so the switch has to pick the right one by its Guid.
            Assert.True(packs.SaveLightPac(new LightingEffects { Mode = "advanced", Name = "Other pack", Effect = "none", Devices = { mouse } }));
            // Resolving this is done before the callback fires; the instance itself is not kept.
            _container.GetInstance<IRegisterLightPacSwitch>();
            try
            {
                // The game manager announces the pack linked to the game that started.
                _container.GetInstance<ILightPacCallback>().LightPacSwitch(pack.Guid);

                // Switching to a pack turns Chroma Studio on, and the finally block turns it off
                // again.
                Assert.True(settings.GlobalSetting.IsChromaStudioEnabled);
                Assert.Equal(pack.Guid, packs.GetActiveLightPac().Guid);
                Assert.All(Frame(mouse), pixel => Assert.Equal(Rgb(0xFF, 0xFF, 0), pixel.Color));
            }
            finally
            {
                // Packs are removed even when an assertion fails, so later tests start with none.
                packs.DeleteAllLightPacs();
                settings.SetEnableChromaStudio(false);
            }
        }

        // 286: a file with the pack extension that is no archive is refused, not thrown.
        [Fact]
        public void ALightPacFileThatIsNoArchiveIsRefused()
        {
            // A unique name in the temp folder with the pack extension, whose content is plain
            // text.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ChromaEffects");
            File.WriteAllText(file, "not a zip");
            try
            {
                var manager = _container.GetInstance<ILightPackManager>();
                Assert.False(manager.ImportLightPack(file));
                // Reading packs from the same file yields an empty list instead of throwing.
                Assert.Empty(manager.GetAllLightingPac(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LightPacSwitchToAnUnknownPackAppliesNothing()
        {
            SignIn();
            var mouse = Mouse;
            // A known colour first, so the test can show that the frame stays unchanged.
            _container.GetInstance<IDeviceFeatureResolver<LightingEffects>>().Set(new LightingEffects { Effect = "static", Colors = { Rgb(1, 2, 3) }, Devices = { mouse } });
            _container.GetInstance<IRegisterLightPacSwitch>();

            _container.GetInstance<ILightPacCallback>().LightPacSwitch(Guid.NewGuid());

            // Both messages are logged, but nothing is thrown to the caller.
            Assert.Contains(_logger.Lines, l => l.Contains("LightPac is not available"));
            Assert.Contains(_logger.Lines, l => l.Contains("LightPacSwitchCommand returned false."));
            Assert.All(Frame(mouse), pixel => Assert.Equal(Rgb(1, 2, 3), pixel.Color));
            // Switched off again in case the failed switch turned Chroma Studio on.
            _container.GetInstance<IGlobalAppSettings>().SetEnableChromaStudio(false);
        }

        [Fact]
        public void AnUnknownHandleOrAMissingBodyIsAnErrorOfTheLightingControllers()
        {
            SignIn();
            // A handle that is not connected gives the same message from each of the three
            // controllers.
            Assert.Equal("invalid device handle", Error(_container.GetInstance<LightingEffectsController>().Get(0x7777)));
            Assert.Equal("invalid device handle", Error(_container.GetInstance<BasicLightingEffectsController>().Get(0x7777)));
            Assert.Equal("invalid device handle", Error(_container.GetInstance<LogoLightingEffectController>().Get(0x7777)));
            // A missing body gives an exception result, not a string error.
            Assert.IsType<ExceptionResult>(_container.GetInstance<LightingEffectsController>().Put(null));
            Assert.IsType<ExceptionResult>(_container.GetInstance<BasicLightingEffectsController>().Put(null));
        }

        [Fact]
        public void AnEffectTheDeviceCannotTakeIsAnError()
        {
            SignIn();
            // A device that is not connected, with a product id the engine has no effect for.
            var stranger = new Device { Handle = 0x7778, Product_ID = 0x999, Type = 1 };
            var item = new LogoLightingEffect { Device = stranger, Effect = "static" };

            Assert.Equal("set effect failed", Error(_container.GetInstance<LogoLightingEffectController>().Put(item)));
        }

        [Fact]
        public void AQuickEffectIsNotAppliedWhileChromaStudioIsOnAndALightPackNotWhileItIsOff()
        {
            var settings = SignIn();
            var mouse = Mouse;
            var device = _container.GetInstance<IDeviceFeatureResolver<LightingEffects>>();
            // The baseline colour that every later assertion expects to remain.
            device.Set(new LightingEffects { Effect = "static", Colors = { Rgb(9, 9, 9) }, Devices = { mouse } });
            var factory = _container.GetInstance<Common.Configurator.ICommandFactory<LightingEffectsCommandFactory>>();

            // An advanced pack while Chroma Studio is off, then a quick effect while it is on.
            // Both commands report true, yet the frame keeps the baseline. The result only says
            // the command ran, not that the effect was shown.
            var pack = factory.PutCommand<LightingEffects, bool, IFeature>(new LightingEffects { Mode = "advanced", Effect = "static", Colors = { Rgb(1, 1, 1) }, Devices = { mouse } });
            settings.SetEnableChromaStudio(true);
            var quick = factory.PutCommand<LightingEffects, bool, IFeature>(new LightingEffects { Mode = "basic", Effect = "static", Colors = { Rgb(2, 2, 2) }, Devices = { mouse } });
            settings.SetEnableChromaStudio(false);

            Assert.True(pack.Result);
            Assert.True(quick.Result);
            Assert.All(Frame(mouse), pixel => Assert.Equal(Rgb(9, 9, 9), pixel.Color));
        }

        [Fact]
        public void ANewLightPackWithATakenNameGetsTheNextFreeNumberAndAnOverlongNameIsRefused()
        {
            SignIn();
            var packs = _container.GetInstance<IEnumerable<IDataLightingResolver>>().Single(x => x.Id == 0);
            try
            {
                Assert.True(packs.SaveLightPac(new LightingEffects { Mode = "advanced", Name = "Wave" }));
                // Name matching ignores case, so "wave (1)" counts as the first numbered copy of
                // "Wave".
                Assert.True(packs.SaveLightPac(new LightingEffects { Mode = "advanced", Name = "wave (1)" }));
                var copy = new LightingEffects { Mode = "advanced", Name = "Wave (7)" };

                // The number in the requested name is not kept: with "Wave" and "Wave (1)" taken,
                // "Wave (7)" is renamed to the lowest free number, "Wave (2)", and the new name is
                // written back to the object.
                Assert.True(packs.SaveLightPac(copy));
                Assert.Equal("Wave (2)", copy.Name);
                // A name of 65 characters is refused.
                Assert.False(packs.SaveLightPac(new LightingEffects { Mode = "advanced", Name = new string('x', 65) }));
            }
            finally
            {
                packs.DeleteAllLightPacs();
            }
        }

        [Fact]
        public void LedPowerOffDarkensTheDeviceAndOnRestoresItsSavedBrightness()
        {
            SignIn();
            var mouse = Mouse;
            // The brightness is kept per profile: the client adds the device's first profile
            // (api/Profile/addbydevice), which becomes its active one; its folder goes at the end.
            var profile = new Profile { Device = mouse };
            // Add fills in the profile through the ref parameter and makes it the device's active
            // profile.
            Assert.True(_container.GetAllInstances<IDataProfileResolver>().Single(x => x.Id == 0).Add(ref profile));
            _folders.Add(Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot, _container.GetInstance<Utility>().GetDeviceStoragePath(mouse)));
            // The stored brightness of the active profile; power on restores from it.
            var saved = _container.GetAllInstances<IDataFeatureResolver<LedBrightness>>().Single(x => x.Id == 0);
            // The power state resolver that is a LightingStateResolver; Single fails if the
            // container has none or several.
            var state = _container.GetAllInstances<IDeviceFeatureResolver<LedPowerState>>().OfType<LightingStateResolver>().Single();
            var brightness = new LightingResolver();
            // Reads the brightness the device currently runs through a LightingResolver, not the
            // stored value.
            Func<uint> read = () => { var b = new LedBrightness { Device = mouse }; Assert.True(brightness.Get(ref b)); return b.Brightness; };
            var power = new LedPowerState { GenericFeature = { Device = mouse } };
            // Stored as on at 40.
            var stored = new LedBrightness { Device = mouse, State = (uint)LedBrightness.BrightnessState.On, Brightness = 40 };

            try
            {
                Assert.True(saved.Set(stored));
                power.State = (uint)LedPowerState.PowerState.Off;
                // Power off darkens the device (0) without changing the stored value.
                Assert.True(state.Set(power));
                Assert.Equal(0u, read());

                power.State = (uint)LedPowerState.PowerState.On;
                Assert.True(state.Set(power));
                // Power on restores the stored 40.
                Assert.Equal(40u, read());

                stored.State = (uint)LedBrightness.BrightnessState.Off;
                // With the stored state off, power on restores 0, not 40.
                Assert.True(saved.Set(stored));
                Assert.True(state.Set(power));
                Assert.Equal(0u, read());
            }
            finally
            {
                // Puts the device back to full brightness for later tests. This writes to the
                // device only; the profile folder is removed by Dispose.
                brightness.Set(new LedBrightness { Device = mouse, State = (uint)LedBrightness.BrightnessState.On, Brightness = 100 });
            }
        }
    }
}
