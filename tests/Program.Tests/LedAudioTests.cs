using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;
using Accounts.Offline;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Common.MappingsLib;
using Common.Storage;
using Contract.Audio.CalibrationLib;
using Contract.Audio.InputSourceLib;
using Contract.Audio.SpeakerChannelsLib;
using Contract.Audio.SpeakerSoundNormalizationLib;
using Contract.Common;
using Contract.LedBrightnessRegionLib;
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
    public class LedAudioTests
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
        readonly Container _container;

        // The LED and audio side of the service as the host joins it: the packages of these
        // parts, the device, storage, account and profile parts they stand on, the device
        // stand-in, and what the host registers itself.
        public LedAudioTests()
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
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            _container = container;

            container.GetInstance<IDeviceDetection>();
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

        [Fact]
        public void SpeakerChannelPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<SpeakerChannelsController>();
            var channel = new SpeakerChannel { ID = "FrontLeft", Value = 70 };

            Assert.True(Ok<bool>(controller.Put(Mouse.Handle, channel)));

            Assert.Equal(new[] { channel }, Ok<SpeakerChannels>(controller.Get(Mouse.Handle)).SpeakerChannelList);
            Assert.Equal(new[] { channel }, Ok<List<SpeakerChannels>>(controller.GetAll()).Single(x => x.Device.Handle == Mouse.Handle).SpeakerChannelList);
            Assert.Equal("SpeakerChannelsController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void SoundNormalizationPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<SpeakerSoundNormalizationController>();

            Assert.True(Ok<bool>(controller.Put(new SpeakerSoundNormalization { Device = Mouse, State = 1 })));

            Assert.Equal(1u, Ok<SpeakerSoundNormalization>(controller.Get(Mouse.Handle)).State);
            Assert.Equal(1u, Ok<List<SpeakerSoundNormalization>>(controller.GetAll()).Single(x => x.Device.Handle == Mouse.Handle).State);
            Assert.Equal("SpeakerSoundNormalizationController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void InputSourcePutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<InputSourceController>();

            Assert.True(Ok<bool>(controller.Put(new InputSource { Device = Mouse, InputSourceMode = InputSourceMode.OPTICAL })));

            Assert.Equal(InputSourceMode.OPTICAL, Ok<InputSource>(controller.Get(Mouse.Handle)).InputSourceMode);
            Assert.Equal("InputSourceController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void CalibrationPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<CalibrationController>();
            var item = new Calibration { Device = Mouse, FrontGain = 3, SubwooferGain = -2 };
            item.Speakers.Add(new Speaker { SpeakerID = "Rear", Angle = 110 });

            Assert.True(Ok<bool>(controller.Put(item)));

            var read = Ok<Calibration>(controller.Get(Mouse.Handle));
            Assert.Equal(new[] { 3, -2 }, new[] { read.FrontGain, read.SubwooferGain });
            Assert.Equal(110f, read.Speakers.Single().Angle);
            Assert.Equal("CalibrationController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void LedBrightnessOfARegionListIsReturnedForEachRegionAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<LedBrightnessRegionController>();

            _container.GetInstance<SimulatedMouseFeatureList>().Add(Profile._id);
            var acc = _container.GetInstance<Common.BrisaRia.Accounts.IAccounts>(); acc.TryLogin(); (acc.GetType().GetField("OnPreLoadUserSettings", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(acc) as Common.BrisaRia.Accounts.OnUserSettingsChangedDelegate)?.Invoke(Contract.Central.UserSettingsChangedEnum.ACCOUNT);
            var dbg = controller.PutLedBrightnessRegions(Mouse.Handle, new List<uint> { 1, 2 }, 40); if (!(dbg is OkNegotiatedContentResult<bool>)) throw new Exception(((NegotiatedContentResult<string>)dbg).Content + "\n" + string.Join("\n", ((ListLogger)_container.GetInstance<ITextLogger>()).Lines.Where(l => !l.StartsWith("Info") && !l.StartsWith("Debug"))));

            var read = Ok<LedBrightnessRegion>(controller.GetLedBrightnessRegion(Mouse.Handle, 2));
            Assert.Equal(new uint[] { 40, 2, 1 }, new[] { read.Brightness, read.RegionId, read.State });
            Assert.Equal("device instance is null.", Error(controller.GetLedBrightnessRegion(Unknown, 2)));
        }
    }
}
