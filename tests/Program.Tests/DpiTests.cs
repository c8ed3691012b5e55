using System;
using System.Collections.Generic;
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
using Common.ProfileLib;
using Common.Storage;
using Contract.Central;
using Contract.Common;
using Contract.DPILib;
using Contract.MappingsLib;
using Contract.SensorCalibrationLib;
using Controller.DPILib;
using Controller.SensorCalibrationLib;
using DeviceSimulator;
using Feature.Basic.DPI;
using Feature.Basic.DPI.Commands;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Storage, profiles and the global app settings are process-wide, so these tests run in the
    // lighting tests' collection, one after another.
    [Collection("Lighting engine")]
    public class DpiTests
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

        public DpiTests()
        {
            _container = Host();
        }

        // The DPI and sensor calibration side of the service as the host joins it: the packages
        // of these parts, the device, storage, account and profile parts they stand on, the device
        // stand-in, and what the host registers itself.
        static Container Host()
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
                typeof(Resolver.Storage.DPILib.DPIDataResolverPackage).Assembly,
                typeof(DPIControllerPackage).Assembly,
                typeof(SensorCalibrationControllerPackage).Assembly,
                typeof(Common.InterDeviceHandlerLib.InterDeviceHandlerPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IMappingsChecker, MappingsCheckerSpy>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);

            container.GetInstance<IDeviceDetection>();
            SignIn(container);
            HaveAProfile(container);
            return container;
        }

        // DPI is kept per profile of the device's active profile; the client adds the first
        // profile of a new device (api/Profile/addbydevice), so the test does the same once.
        static void HaveAProfile(Container container)
        {
            var mouse = container.GetInstance<IThreadSafeList<ConnectedDevice>>().List.Single(x => x.Device.Handle == SimulatedDevice.Mouse.Handle).Device;
            var profiles = container.GetAllInstances<IDataProfileResolver>().Single(x => x.Id == 0);
            var active = new Profile { Device = mouse };
            if (!profiles.Get(ref active))
            {
                active = new Profile { Device = mouse };
                Assert.True(profiles.Add(ref active));
            }
        }

        // The account service signs in and then loads the user's settings, which loads each
        // device's profiles; the offline stand-in signs in without announcing the load, so the
        // test announces it as the service does.
        static void SignIn(Container container)
        {
            var accounts = container.GetInstance<IAccounts>();
            accounts.TryLogin();
            var loading = accounts.GetType().GetField(nameof(IAccounts.OnPreLoadUserSettings), BindingFlags.Instance | BindingFlags.NonPublic);
            (loading.GetValue(accounts) as OnUserSettingsChangedDelegate)?.Invoke(UserSettingsChangedEnum.ACCOUNT);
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
        public void DpiPutIsReturnedByGetAndGetAllAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<DPIController>();

            Assert.True(Ok<bool>(controller.Put(new DPI { Device = Mouse, X = 800, Y = 1600, Independent = true })));

            var read = Ok<DPI>(controller.Get(Mouse.Handle));
            Assert.Equal(new[] { 800u, 1600u }, new[] { read.X, read.Y });
            Assert.True(read.Independent);
            Assert.Equal(800u, Ok<List<DPI>>(controller.GetAll()).Single(x => x.Device.Handle == Mouse.Handle).X);
            Assert.Equal("DPIController: Device instance is null.", Error(controller.Get(Unknown)));
        }

        [Fact]
        public void SensorCalibrationPutIsReturnedByGetAndAnUnknownHandleIsAnError()
        {
            var controller = _container.GetInstance<SensorCalibrationController>();
            var active = Guid.NewGuid();

            Assert.True(Ok<bool>(controller.Put(new SensorCalibration { Device = Mouse, State = 1, ActiveSurfaceGuid = active, LiftOff = 2 })));

            var read = Ok<SensorCalibration>(controller.Get(Mouse.Handle));
            Assert.Equal(new[] { 1u, 2u }, new[] { read.State, read.LiftOff });
            Assert.Equal(active, read.ActiveSurfaceGuid);
            Assert.Equal("SensorCalibrationController: Device instance is null.", Error(controller.Get(Unknown)));
            Assert.Equal("device instance is null.", Error(controller.PostAddSurface(Unknown, new Surface { Id = Guid.NewGuid() })));
        }

        // Needs the device stand-in's mouse to answer the surface calls: its IFeatureResolver of
        // SensorCalibration must also be a Common.SensorCalibrationLib.ISensorCalibrationResolver
        // (the 038 commands cast to it), e.g. forwarding to 247's Zentevik data resolver.
        [Fact]
        public void SurfaceAddedIsReturnedRenamedAndDeleted()
        {
            var controller = _container.GetInstance<SensorCalibrationController>();
            var surface = new Surface { Id = Guid.NewGuid(), SurfaceID = SurfaceID.Custom, Name = "Desk" };

            Assert.Equal(surface.Id, Ok<Surface>(controller.PostAddSurface(Mouse.Handle, surface)).Id);
            Assert.True(Ok<bool>(controller.PostRenameMouseMat(Mouse.Handle, new Surface { Id = surface.Id, Name = "Cloth" })));
            Assert.Equal("Cloth", Ok<Surface>(controller.PostGetSurface(Mouse.Handle, surface.Id)).Name);
            Assert.True(Ok<bool>(controller.PostDeleteSurface(Mouse.Handle, surface.Id)));

            Assert.Equal(HttpStatusCode.InternalServerError, Assert.IsType<NegotiatedContentResult<string>>(controller.PostGetSurface(Mouse.Handle, surface.Id)).StatusCode);
        }

        // 160 keeps one DPI per profile, in its cache and on disk, so a host restart reads back
        // what each profile was given.
        [Fact]
        public void DpiDataResolverKeepsOneValuePerProfileAcrossARestart()
        {
            var first = new Profile { ProfileId = Guid.NewGuid(), Name = "first" };
            var second = new Profile { ProfileId = Guid.NewGuid(), Name = "second" };
            var resolver = _container.GetAllInstances<IDataFeatureResolver<DPI>>().Single(x => x.Id == 0);
            try
            {
                Assert.True(resolver.Set(new DPI { Device = Mouse, Profile = first, X = 400, Y = 400 }));
                Assert.True(resolver.Set(new DPI { Device = Mouse, Profile = second, X = 3200, Y = 3200 }));

                var restarted = Host().GetAllInstances<IDataFeatureResolver<DPI>>().Single(x => x.Id == 0);
                var read = new DPI { Device = Mouse, Profile = new Profile { ProfileId = first.ProfileId, Name = "first" } };
                Assert.True(restarted.Get(ref read));
                Assert.Equal(400u, read.X);
            }
            finally
            {
                resolver.Delete(new DPI { Device = Mouse, Profile = first });
                resolver.Delete(new DPI { Device = Mouse, Profile = second });
            }
        }

        // 168: a DPI clutch press sets the clutch DPI, and its release puts back the DPI that was
        // active before the press.
        [Fact]
        public void DpiClutchReleaseRestoresTheDpiBeforeThePress()
        {
            _container.GetInstance<Common.DeviceCallbacks.IRegisterInterDeviceGroup>();
            var controller = _container.GetInstance<DPIController>();
            var callback = _container.GetInstance<IInterDeviceCallback>();
            Assert.True(Ok<bool>(controller.Put(new DPI { Device = Mouse, X = 1800, Y = 1800 })));

            callback.InterDeviceDPI(SimulatedMouseDeviceInstance.PID, InterDeviceType.SensitivityClutch, 400, 400);
            Assert.Equal(400u, Ok<DPI>(controller.Get(Mouse.Handle)).X);

            callback.InterDeviceDPI(SimulatedMouseDeviceInstance.PID, InterDeviceType.SensitivityClutch, 0, 0);
            Assert.Equal(1800u, Ok<DPI>(controller.Get(Mouse.Handle)).X);
        }

        class BasicConfigurator : Contract.Internal.BaseConfigurator
        {
        }

        class RefusingResolver : IBasicDPIResolver
        {
            public IBasicDPI GetBasicDPI() => null;
            public bool SetBasicDPI(IBasicDPI dpi) => false;
        }

        // 328: a put runs only on the configurator of the setting's own device and reports a
        // resolver that refuses the write as an error.
        [Fact]
        public void BasicDpiPutRunsOnlyOnItsDeviceAndReportsARefusedWrite()
        {
            var device = new Device { Handle = 1, Product_ID = 0x10 };
            var dpi = new BasicDPI { Device = device, X = 800, Y = 800 };
            var factory = new BasicDPICommandFactory(new ListLogger());
            var own = new BasicConfigurator { Device = device };
            own.Features.Add(dpi.Id);
            var other = new BasicConfigurator { Device = new Device { Handle = 2, Product_ID = 0x10 } };
            other.Features.Add(dpi.Id);

            var put = factory.PutCommand(dpi);
            Assert.IsType<PutBasicDPI>(put);
            Assert.Null(factory.PutCommand(device));
            Assert.True(put.CanExecute(own));
            Assert.False(put.CanExecute(other));

            put.Execute(new RefusingResolver());
            Assert.Equal(false, put.Result);
            Assert.Equal("SetBasicDPI returned false", put.Error);
        }
    }
}
