/*
 * Tests the host's HTTP controllers for headset audio settings (speaker channels, sound
 * normalization, input source, calibration), LED brightness regions and LED power state, using a
 * SimpleInjector container composed as the host composes it. xUnit builds a new instance per test,
 * so each test gets its own container and an emptied mouse storage folder, and Dispose deletes
 * every folder recorded in _folders. Profile tests must call SignIn before AddProfile, because the
 * profile resolver loads device profiles only when the user-settings loading is announced. A
 * restart is modelled by assigning a freshly composed container to _container, so only what
 * reached disk carries over. The last three tests drive the older Feature.Basic command factories
 * directly against small in-test modules, without the container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.ProfileLib;
using Common.Storage;
using Contract.Audio.CalibrationLib;
using Contract.Audio.InputSourceLib;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Audio.SpeakerSoundNormalizationLib;
using Contract.Central;
using Contract.Common;
using Contract.LedBrightnessLib;
using Contract.LedBrightnessRegionLib;
using Contract.LedPowerStateLib;
using Contract.MappingsLib;
using Controller.Audio.InputSourceLib;
using Controller.CalibrationLib;
using Controller.LedBrightnessRegionLib;
using Controller.SpeakerChannelsLib;
using Controller.SpeakerSoundNormalizationLib;
using DeviceSimulator;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Storage, profiles and the global app settings are process-wide, so these tests run in the
    // lighting tests' collection, one after another.
    [Collection("Lighting engine")]
    public class LedAudioTests : IDisposable
    {
        /// <summary>
        /// Registered over any package's dummy device manager, so no dummy devices are supplied;
        /// each read returns a new empty array.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // As in the lighting tests: 307's MappingsChecker stands on parts these jobs do not use.
        class MappingsCheckerSpy : IMappingsChecker
        {
            /// <summary>
            /// Declared only to satisfy the interface; nothing in this class raises it.
            /// </summary>
            public event OnMappingsUpdated MappingsUpdatedEvent;
            public void MappingSettingsUpdated(long handle) { }
            /// <summary>
            /// Every validation passes and the ref lists are left untouched, so devices keep the
            /// mappings they were given.
            /// </summary>
            public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
            public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings) => true;
        }

        /// <summary>
        /// A handle that no connected device has in these tests: controllers answer a read with
        /// their "Device instance is null" error and a put with false.
        /// </summary>
        const long Unknown = 0x7777;
        /// <summary>
        /// Every folder emptied by FreshStorage, including the keyboard's folder added mid-test, so
        /// Dispose can remove them all.
        /// </summary>
        readonly List<string> _folders = new List<string>();
        /// <summary>
        /// Replaced by a new Compose() to model a service restart.
        /// </summary>
        Container _container;

        public LedAudioTests()
        {
            _container = Compose();
            // Mouse resolves through the container, so Compose must have run first.
            FreshStorage(Mouse);
        }

        // The device's stored profiles and features start empty and are removed at the end.
        void FreshStorage(Device device)
        {
            // Settings root joined with the device's storage path; the cast assumes the offline
            // accounts package supplies IAccounts, and any other type throws InvalidCastException.
            var folder = Path.Combine(((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot,
                _container.GetInstance<Utility>().GetDeviceStoragePath(device));
            // Recorded before deleting, so Dispose also removes whatever the test writes there
            // later.
            _folders.Add(folder);
            // The guard is needed because Directory.Delete throws DirectoryNotFoundException on a
            // missing folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        public void Dispose()
        {
            // Where is evaluated per item as the loop runs, so a folder listed twice is deleted
            // once and its second entry is skipped.
            foreach (var folder in _folders.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }

        // The LED and audio side of the service as the host joins it: the packages of these
        // parts, the device, storage, account and profile parts they stand on, the device
        // stand-in, and what the host registers itself.
        static Container Compose(params Assembly[] more)
        {
            // Each call builds a complete, independent service graph; tests call it again to
            // simulate a restart.
            var container = new Container();
            // One ListLogger instance serves every ITextLogger dependency in this container.
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            // Extra assemblies come first; overriding is still off here, so two packages
            // registering the same service make this call throw.
            container.RegisterPackages(more.Concat(new[]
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
                typeof(Resolver.Storage.ProfileLib.ProfileResolverPackage).Assembly,
                typeof(Resolver.Storage.LinkedGameLib.LinkedGamesResolverPackage).Assembly,
                typeof(Resolver.Storage.LedBrightnessRegionLib.LedBrightnessRegionDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LedBrightnessWirelessLib.LedBrightnessWirelessDataResolverPackage).Assembly,
                typeof(Resolver.Storage.LedPowerSettingsLib.LedPowerSettingsDataResolverPackage).Assembly,
                typeof(Resolver.Storage.DedicatedMatPowerIndicatorLib.DedicatedMatPowerIndicatorResolverPackage).Assembly,
                typeof(LedBrightnessRegionControllerPackage).Assembly,
                typeof(Controller.LedPowerStateLib.LedPowerStateControllerPackage).Assembly,
                typeof(SpeakerChannelsControllerPackage).Assembly,
                typeof(InputSourceControllerPackage).Assembly,
                typeof(SpeakerSoundNormalizationControllerPackage).Assembly,
                typeof(CalibrationControllerPackage).Assembly,
            }));
            // One singleton registration is shared by two service types, so ISystemStatus and
            // ISystemEvents resolve to the same SystemEventsHandler instance.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemStatus), systemEvents);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            // From here on a later registration replaces an earlier one instead of throwing, which
            // lets the next line take over IDummyDeviceManager.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            // The host builds every singleton at start (Verify); the profile resolver has to be
            // there before the sign-in to load the devices' profiles.
            container.GetAllInstances<IDataProfileResolver>().ToList();
            // Resolved at once, so device detection exists before any test reads the
            // connected-device list.
            container.GetInstance<IDeviceDetection>();
            return container;
        }

        // The keyboard's configurator (334) and the parts it stands on.
        static readonly Assembly[] Keyboard =
        {
            typeof(Configurator.Charlotte.CharlottePackage).Assembly,
            typeof(Common.ProfileEventHandlerLib.ProfileEventHandlerPackage).Assembly,
            typeof(Common.Feature.ModeLib.FeatureModeEventsPackage).Assembly,
            typeof(Common.LightPacSwitchHandlerLib.LightPacEventHandlerPackage).Assembly,
            typeof(Resolver.Storage.GamingModeLib.GamingModeDataResolverPackage).Assembly,
            typeof(Resolver.Storage.UISettingsLib.UISettingsDataResolverPackage).Assembly,
            typeof(Common.GameManager.GameManagerPackage).Assembly,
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
        };

        /// <summary>
        /// Each access resolves the list from the current container, so after a restart it finds
        /// the new container's device; Single throws if the device is missing or listed twice.
        /// </summary>
        Device Mouse => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;

        Device Headset => _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Headset.Handle).Device;

        /// <summary>
        /// Assert.IsType requires the exact type, so a 200 carrying another content type, or any
        /// non-OK result, fails the test.
        /// </summary>
        static T Ok<T>(IHttpActionResult result)
        {
            return Assert.IsType<OkNegotiatedContentResult<T>>(result).Content;
        }

        /// <summary>
        /// Controllers report failures as a 500 with a string body; this returns that text so tests
        /// can compare the message.
        /// </summary>
        static string Error(IHttpActionResult result)
        {
            var content = Assert.IsType<NegotiatedContentResult<string>>(result);
            Assert.Equal(HttpStatusCode.InternalServerError, content.StatusCode);
            return content.Content;
        }

        // The account service signs in and then announces the loading of the user's settings,
        // on which the profile resolver loads the connected devices' profiles; the offline
        // stand-in does not announce it, so the test does, as the service does.
        void SignIn()
        {
            // TryLogin alone does not trigger profile loading; the announcement below does.
            var accounts = _container.GetInstance<IAccounts>();
            accounts.TryLogin();
            // An event can be raised only from inside its class, so reflection reads its private
            // backing field of the same name; the null-conditional Invoke skips the call when
            // nothing has subscribed.
            var loading = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loading.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
        }

        // The profile the client adds for the device (api/Profile/addbydevice) becomes its active one.
        Profile AddProfile()
        {
            // Always a profile of the mouse.
            var profile = new Profile { Device = Mouse };
            // Single throws unless exactly one profile resolver has Id 0; Add takes the variable
            // by ref, and the object it leaves there is the one returned.
            Assert.True(_container.GetAllInstances<IDataProfileResolver>().Single(x => x.Id == 0).Add(ref profile));
            return profile;
        }

        [Fact]
        public void SpeakerChannelPutIsReturnedByGetAndAnUnknownHandleOrChannelIsAnError()
        {
            var controller = _container.GetInstance<SpeakerChannelsController>();
            var channel = new SpeakerChannel { ID = "SubWoofer", Value = 70 };

            // A put for a channel the headset has answers true.
            Assert.True(Ok<bool>(controller.Put(Headset.Handle, channel)));

            // The headset reports all its channels, the one put at its new level.
            var read = Ok<SpeakerChannels>(controller.Get(Headset.Handle)).SpeakerChannelList;
            // Assert.Equal compares the sequences in order, so the headset must report its
            // channels in exactly the order of SimulatedHeadsetAudio.Channels.
            Assert.Equal(SimulatedHeadsetAudio.Channels, read.Select(x => x.ID));
            Assert.Equal(channel, read.Single(x => x.ID == channel.ID));
            // GetAll lists every device; Single also checks that the headset appears exactly once.
            Assert.Contains(channel, Ok<List<SpeakerChannels>>(controller.GetAll()).Single(x => x.Device.Handle == Headset.Handle).SpeakerChannelList);
            // The message is compared in full, so rewording it in the controller breaks this test.
            Assert.Equal("SpeakerChannelsController: Device instance is null.", Error(controller.Get(Unknown)));
            // A put for an unknown handle reaches no configurator: nothing is written and no error is raised.
            Assert.False(Ok<bool>(controller.Put(Unknown, channel)));
            // A channel the headset does not have is refused.
            Assert.StartsWith("Set failed", Error(controller.Put(Headset.Handle, new SpeakerChannel { ID = "Overhead", Value = 10 })));
        }

        [Fact]
        public void SoundNormalizationPutIsReturnedByGetAndAnUnknownHandleOrNoBodyIsAnError()
        {
            var controller = _container.GetInstance<SpeakerSoundNormalizationController>();

            // This controller takes the device inside the body, not as a handle.
            Assert.True(Ok<bool>(controller.Put(new SpeakerSoundNormalization { Device = Headset, State = 1 })));

            Assert.Equal(1u, Ok<SpeakerSoundNormalization>(controller.Get(Headset.Handle)).State);
            Assert.Equal(1u, Ok<List<SpeakerSoundNormalization>>(controller.GetAll()).Single(x => x.Device.Handle == Headset.Handle).State);
            Assert.Equal("SpeakerSoundNormalizationController: Device instance is null.", Error(controller.Get(Unknown)));
            // A null body is answered with a 500 and a message, not an exception.
            Assert.Equal("SpeakerSoundNormalizationController: Feature instance is null.", Error(controller.Put(null)));
        }

        [Fact]
        public void InputSourcePutIsReturnedByGetAlsoAfterARestartAndAnUnknownHandleIsAnError()
        {
            Assert.True(Ok<bool>(_container.GetInstance<InputSourceController>().Put(new InputSource { Device = Headset, InputSourceMode = InputSourceMode.OPTICAL })));

            // The headset keeps its settings while the service restarts.
            _container = Compose();
            var controller = _container.GetInstance<InputSourceController>();

            Assert.Equal(InputSourceMode.OPTICAL, Ok<InputSource>(controller.Get(Headset.Handle)).InputSourceMode);
            Assert.Equal("InputSourceController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void CalibrationPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<CalibrationController>();
            // Speakers is expected to start empty: the read below uses Single, so one added
            // speaker must come back as exactly one.
            var item = new Calibration { Device = Headset, FrontGain = 3, SubwooferGain = -2 };
            item.Speakers.Add(new Speaker { SpeakerID = "Rear", Angle = 110 });

            Assert.True(Ok<bool>(controller.Put(item)));

            var read = Ok<Calibration>(controller.Get(Headset.Handle));
            // Both gains come back as written, the negative subwoofer gain included.
            Assert.Equal(new[] { 3, -2 }, new[] { read.FrontGain, read.SubwooferGain });
            Assert.Equal(110f, read.Speakers.Single().Angle);
            // Expecting the one-element sequence [3] also checks that GetAll lists the headset
            // exactly once.
            Assert.Equal(new[] { 3 }, Ok<List<Calibration>>(controller.GetAll()).Where(x => x.Device.Handle == Headset.Handle).Select(x => x.FrontGain));
            Assert.Equal("CalibrationController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void LedBrightnessPutForARegionListIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            // Signing in first lets the resolver load profiles; AddProfile then gives the mouse an
            // active profile to store brightness under.
            SignIn();
            AddProfile();
            var controller = _container.GetInstance<LedBrightnessRegionController>();

            // Regions 1 and 2 are both set to brightness 40 in one call.
            Assert.True(Ok<bool>(controller.PutLedBrightnessRegions(Mouse.Handle, new List<uint> { 1, 2 }, 40)));

            var read = Ok<LedBrightnessRegion>(controller.GetLedBrightnessRegion(Mouse.Handle, 2));
            // Region 2 reads back brightness 40, region id 2 and state 1, although the put passed
            // no state.
            Assert.Equal(new uint[] { 40, 2, 1 }, new[] { read.Brightness, read.RegionId, read.State });
            // This controller's handle-based methods use a message without the class-name prefix
            // that its Put uses.
            Assert.Equal("device instance is null.", Error(controller.GetLedBrightnessRegion(Unknown, 2)));
            Assert.Equal("device instance is null.", Error(controller.PutLedBrightnessRegions(Unknown, new List<uint> { 1 }, 40)));
            Assert.Equal("LedBrightnessRegionController: Feature instance is null.", Error(controller.Put(null)));
        }

        [Fact]
        public void LedBrightnessOfAProfileIsKeptInStorageAcrossARestart()
        {
            SignIn();
            var profile = AddProfile();
            var item = new LedBrightnessRegion { Profile = profile, Brightness = 25, RegionId = 3, State = 1 };
            // The body names the profile, not a device handle.
            Assert.True(Ok<bool>(_container.GetInstance<LedBrightnessRegionController>().Put(item)));

            _container = Compose();
            var controller = _container.GetInstance<LedBrightnessRegionController>();
            // Signing in again lets the new container's profile resolver load the stored profile
            // before the read.
            SignIn();

            var read = Ok<LedBrightnessRegion>(controller.GetLedBrightnessRegion(Mouse.Handle, 3));
            Assert.Equal(new uint[] { 25, 3 }, new[] { read.Brightness, read.RegionId });
            // Compared by ProfileId, since the profile is loaded anew after the restart.
            Assert.Equal(profile.ProfileId, read.Profile.ProfileId);
        }

        [Fact]
        public void LedBrightnessOfAProfileWithNothingStoredIsTheDefaultAndIsStored()
        {
            SignIn();
            var profile = AddProfile();
            var controller = _container.GetInstance<LedBrightnessRegionController>();

            // No defaults file for the device: full brightness, on, region 0, whatever region was asked.
            var read = Ok<LedBrightnessRegion>(controller.GetLedBrightnessRegion(Mouse.Handle, 2));

            // Asking for region 2 yields brightness 100, region 0 and state 1.
            Assert.Equal(new uint[] { 100, 0, 1 }, new[] { read.Brightness, read.RegionId, read.State });
            var settings = ((OfflineAccounts)_container.GetInstance<IAccounts>()).SettingsRoot;
            var stored = _container.GetInstance<Utility>().GetFeatureStoragePath(read, profile.ProfileId.ToString());
            // The file under settings root, profile feature path and the feature's _id plus ".xml"
            // shows the get stored the default it returned.
            Assert.True(File.Exists(Path.Combine(settings, stored, LedBrightnessRegion._id + ".xml")));
        }
    
        [Fact]
        public void LedPowerStatePutReachesTheKeyboardAndAnUnknownHandleOrNoBodyIsAnswered()
        {
            // The keyboard needs the extra packages, so the container is rebuilt with them.
            _container = Compose(Keyboard);
            var keyboard = _container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.CharlotteKeyboard.Handle).Device;
            // Also records the keyboard's folder, so Dispose deletes it.
            FreshStorage(keyboard);
            SignIn();
            var controller = _container.GetInstance<Controller.LedPowerStateLib.LedPowerStateController>();
            var off = new LedPowerState { Device = keyboard, State = (uint)LedPowerState.PowerState.Off };

            // First takes the earliest resolver with Id 0 if several exist.
            var brightness = _container.GetAllInstances<IDeviceFeatureResolver<LedBrightness>>().First(x => x.Id == 0);
            try
            {
                // Turning LED power off must succeed before the brightness check.
                Assert.True(Ok<bool>(controller.Put(off)));

                // The keyboard's lighting module (023) darkens the LEDs.
                var held = new LedBrightness { Device = keyboard };
                // Get fills the object passed by ref and answers whether it could.
                Assert.True(brightness.Get(ref held));
                Assert.Equal(0u, held.Brightness);
            }
            finally
            {
                // Runs even if the asserts fail, restoring brightness 100 and state On so the
                // darkened keyboard does not carry into later tests in the same process.
                brightness.Set(new LedBrightness { Device = keyboard, State = (uint)LedBrightness.BrightnessState.On, Brightness = 100 });
            }
            // No configurator holds an unknown device: nothing is written and no error is raised.
            Assert.False(Ok<bool>(controller.Put(new LedPowerState { Device = new Device { Handle = Unknown } })));
            // A null body gives an error, unlike the unknown device above, which only gives false.
            Assert.Equal("LedPowerStateController: Feature instance is null.", Error(controller.Put(null)));
        }
    
        // A configurator of the older Feature.Basic API, serving one device and the features listed.
        class BasicConfigurator : Contract.Internal.BaseConfigurator
        {
            /// <summary>
            /// Features holds exactly the ids given, so CanExecute checks in the tests see only
            /// these.
            /// </summary>
            public BasicConfigurator(IDevice device, params Guid[] features) { Device = device; Features.AddRange(features); }
        }

        // A device module of the older API that keeps a speaker volume of 0..100.
        class VolumeModule : BasicConfigurator, Feature.Basic.SpeakerVolume.IBasicSpeakerVolumeResolver
        {
            Feature.Basic.SpeakerVolume.IBasicSpeakerVolume held;
            public VolumeModule(IDevice device) : base(device, new Feature.Basic.SpeakerVolume.BasicSpeakerVolume().Id) { }
            public Feature.Basic.SpeakerVolume.IBasicSpeakerVolume GetBasicStereoVolume() => held;
            /// <summary>
            /// A value over 100 returns false and leaves held unchanged: 101 is refused, 100 is
            /// kept.
            /// </summary>
            public bool SetBasicStereoVolume(Feature.Basic.SpeakerVolume.IBasicSpeakerVolume vol) { if (vol.Value > 100) return false; held = vol; return true; }
        }

        [Fact]
        public void BasicSpeakerVolumeIsWrittenOnlyToItsOwnDeviceAndARefusedWriteIsAnError()
        {
            var factory = new Feature.Basic.SpeakerVolume.BasicSpeakerVolumeCommandFactory(new ListLogger());
            var headset = new VolumeModule(Headset);
            var volume = new Feature.Basic.SpeakerVolume.BasicSpeakerVolume { Device = Headset, Value = 30 };
            var put = factory.PutCommand(volume);

            // The feature alone is not enough: a configurator of another handle is refused.
            Assert.False(put.CanExecute(new BasicConfigurator(new Device { Handle = 2 }, volume.Id)));
            // The right device without the feature id is refused too.
            Assert.False(put.CanExecute(new BasicConfigurator(Headset)));
            Assert.True(put.CanExecute(headset));
            put.Execute(headset);
            // Result holds the module's answer boxed as object.
            Assert.True((bool)put.Result);
            var get = factory.GetCommand(Headset);
            Assert.True(get.CanExecute(headset));
            get.Execute(headset);
            // The get returns what the put stored, value 30.
            Assert.Equal(30u, ((Feature.Basic.SpeakerVolume.IBasicSpeakerVolume)get.Result).Value);

            // The headset's levels are 0..100.
            var refused = factory.PutCommand(new Feature.Basic.SpeakerVolume.BasicSpeakerVolume { Device = Headset, Value = 101 });
            refused.Execute(headset);
            // A false from the module becomes this exact error text rather than an exception.
            Assert.Equal("SetBasicStereoVolume returned false", refused.Error);
            // PutCommand given a device instead of a feature returns null.
            Assert.Null(factory.PutCommand(Headset));
        }

        class BoostModule : Feature.Basic.MicrophoneBoost.IBasicMicrophoneBoostResolver
        {
            /// <summary>
            /// Accepts any value with no range check; tests set Held directly.
            /// </summary>
            public Feature.Basic.MicrophoneBoost.IBasicMicrophoneBoost Held;
            public Feature.Basic.MicrophoneBoost.IBasicMicrophoneBoost GetBasicMicrophoneBoost() => Held;
            public bool SetBasicMicrophoneBoost(Feature.Basic.MicrophoneBoost.IBasicMicrophoneBoost boost) { Held = boost; return true; }
        }

        [Fact]
        public void BasicMicrophoneBoostIsReadOnceAndOnlyFromItsOwnDevice()
        {
            var factory = new Feature.Basic.MicrophoneBoost.BasicMicrophoneBoostCommandFactory(new ListLogger());
            var device = new Device { Handle = 1 };
            var module = new BoostModule();
            var configurator = new BasicConfigurator(device, new Feature.Basic.MicrophoneBoost.BasicMicrophoneBoost().Id);
            var get = factory.GetCommand(device);

            Assert.True(get.CanExecute(configurator));
            get.Execute(module);
            // With nothing held, the get succeeds with a null result and no error.
            Assert.Null(get.Result);
            Assert.Null(get.Error);

            module.Held = new Feature.Basic.MicrophoneBoost.BasicMicrophoneBoost { Device = device, Value = 6 };
            get.Execute(module);
            // Result is the held object itself, not a copy.
            Assert.Same(module.Held, get.Result);
            // Once a result has been read, the same command no longer executes: it reads once.
            Assert.False(get.CanExecute(configurator));
            get.Execute(module);
            // Executing anyway records "Execute failed".
            Assert.Equal("Execute failed", get.Error);
            // A fresh command still refuses a configurator of another handle, even with the same
            // features.
            Assert.False(factory.GetCommand(device).CanExecute(new BasicConfigurator(new Device { Handle = 2 }, configurator.Features.ToArray())));
        }

        class LedModule : Feature.Basic.Led.IBasicLedResolver
        {
            public Feature.Basic.Led.IBasicLed Held;
            public Feature.Basic.Led.IBasicLed GetBasicLed() => Held;
            public bool SetBasicLed(Feature.Basic.Led.IBasicLed led) { Held = led; return true; }
        }

        [Fact]
        public void BasicLedGetAllCollectsTheLedsOfEveryModuleAndAWrongModuleFailsTheRun()
        {
            var factory = new Feature.Basic.Led.BasicLedCommandFactory(new ListLogger());
            var led = new Feature.Basic.Led.BasicLed { Device = new Device { Handle = 1 }, State = 1 };
            var getAll = factory.GetAllCommand();

            Assert.True(getAll.CanExecute(new BasicConfigurator(led.Device, led.Id)));
            Assert.False(getAll.CanExecute(new BasicConfigurator(led.Device)));
            // Each Execute appends the module's LED; the second module holds none and adds
            // nothing, so the result is exactly [led].
            getAll.Execute(new LedModule { Held = led });
            getAll.Execute(new LedModule());
            Assert.Equal(new[] { led }, (List<Feature.Basic.Led.IBasicLed>)getAll.Result);
            Assert.Null(getAll.Error);

            getAll.Execute(new BoostModule());
            // A module that is not an LED resolver fails the run with "Execute failed".
            Assert.Equal("Execute failed", getAll.Error);
        }
    }
}
