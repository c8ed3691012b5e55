/*
 * Builds the device side of the service in a SimpleInjector container and drives simulated device
 * changes through it. The tests then check the connected-device list, the detection events and the
 * SignalR calls a hub makes. Each test gets a fresh container from Compose, and HostProbe layers
 * Compose over the host's own container. The DPI test swaps GlobalHost's connection manager for a
 * recorder and restores it in finally.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Contract.Common;
using DeviceSimulator;
using Hub.DeviceEvents;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;
using SimpleInjector;
using Xunit;

namespace Program.Tests
{
    // Replaces SignalR's process-wide connection manager for a while, so it runs alone.
    [CollectionDefinition("SignalR GlobalHost", DisableParallelization = true)]
    public class SignalRGlobalHostCollection { }

    [Collection("SignalR GlobalHost")]
    public class DeviceTests
    {
        /// <summary>
        /// Returns a new empty array on each read, so this source adds no devices and the connected
        /// list holds only what the simulated enumerator reports.
        /// </summary>
        class NoDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => new Device[0];
        }

        // The device side of the service as the host joins it: the packages of device detection,
        // callbacks, configurators, device events and the device stand-in, plus what the host
        // registers itself. DummyDevices.xml is left out, so the simulated devices are reported by
        // the enumerator at start.
        internal static Container Compose(Container container = null)
        {
            // When a container is passed in, the registrations below are added to it rather than
            // to a new one; HostProbe uses this to reuse the bootstrapper's container.
            container = container ?? new Container();
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(Common.DeviceCallbacks.DeviceCallbacksPackage).Assembly,
                typeof(Common.Configurator.ConfiguratorPackage).Assembly,
                typeof(Configurator.NoDevice.NoDevicePackage).Assembly,
                typeof(DeviceEventsHubPackage).Assembly,
                typeof(DeviceSimulatorPackage).Assembly,
            });
            // A single singleton registration of SystemEventsHandler is bound to ISystemEvents, so
            // every consumer of that interface gets the same instance.
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            // SimpleInjector throws on a second registration of the same service unless overriding
            // is on, so this must come before the IDummyDeviceManager registration, which replaces
            // any one the packages made.
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, NoDummyDevices>(Lifestyle.Singleton);
            return container;
        }

        [Fact]
        public void UnpluggingAndPluggingTheMouseRemovesAndAddsItThroughDetection()
        {
            var container = Compose();
            var detection = container.GetInstance<IDeviceDetection>();
            var connected = container.GetInstance<IThreadSafeList<ConnectedDevice>>();
            var enumerator = container.GetInstance<SimulatedDeviceDetectionManager>();
            var mouse = SimulatedDevice.Mouse;
            Assert.Contains(connected.List, d => d.Device.Handle == mouse.Handle);

            var removed = new List<Device>();
            var loaded = new List<Device>();
            // The handlers are attached after the initial connection, so the lists record only the
            // unplug and plug below.
            detection.DeviceRemoved += args => removed.Add(args.Device);
            detection.DeviceLoaded += args => loaded.Add(args.Device);

            enumerator.Unplug(mouse);
            Assert.DoesNotContain(connected.List, d => d.Device.Handle == mouse.Handle);
            Assert.Equal(mouse.Handle, Assert.Single(removed).Handle);

            enumerator.Plug(mouse);
            // Assert.Single with the handle filter also proves that the plug did not add the mouse
            // twice.
            var added = Assert.Single(connected.List, d => d.Device.Handle == mouse.Handle).Device;
            Assert.Equal(mouse.ToDevice(), added);
            Assert.Equal("SIM-0F90-0001", added.Serial_Number);
            // Assert.Same checks that DeviceLoaded carries the very instance stored in the
            // connected list, not just an equal copy.
            Assert.Same(added, Assert.Single(loaded));
        }

        [Fact]
        public void ASecondDeviceOfAConfiguredProductIsNotConnected()
        {
            var container = Compose();
            container.GetInstance<IDeviceDetection>();
            var connected = container.GetInstance<IThreadSafeList<ConnectedDevice>>();
            var second = SimulatedDevice.Mouse;
            // The product id matches the connected mouse but the handle differs, so detection sees
            // a second unit of an already configured product.
            second.Handle = 0x3002;

            container.GetInstance<SimulatedDeviceDetectionManager>().Plug(second);

            Assert.DoesNotContain(connected.List, d => d.Device.Handle == second.Handle);
            Assert.Single(connected.List, d => d.Device.Product_ID == second.Product_ID);
        }

        /// <summary>
        /// One object plays the connection manager, the hub context and the connection context.
        /// Each lookup (Clients, All, Client, GetHubContext) returns the object itself, so a
        /// dynamic call such as Clients.All.OnDPIChange(...) ends in TryInvokeMember and is
        /// recorded by name with its arguments.
        /// </summary>
        internal class RecordingClients : DynamicObject, IHubContext, IHubConnectionContext<object>, IConnectionManager
        {
            public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
            public IHubConnectionContext<object> Clients => this;
            public object All => this;
            public object Client(string connectionId) => this;
            public IHubContext GetHubContext<T>() where T : IHub => this;

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                // Returning true with a null result tells the dynamic binder the call succeeded,
                // so the hub's send does not fail for a missing member.
                Calls.Add(new KeyValuePair<string, object[]>(binder.Name, args));
                result = null;
                return true;
            }
        }

        [Fact]
        public void TestDpiChangeOnDeviceEventsHubSendsOnDpiChangeWithTheDevice()
        {
            var container = Compose();
            container.GetInstance<IDeviceDetection>();
            var clients = new RecordingClients();
            // The current manager is kept so that finally can put it back even when an assertion
            // fails.
            var previous = GlobalHost.ConnectionManager;
            GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => clients);
            try
            {
                container.GetInstance<IHubManager<DeviceEventsHubManager>>().OnConnected("client-1");
                var hub = container.GetInstance<DeviceEventsHub>();

                hub.TestDPIChangeCallback(SimulatedDevice.Mouse.Handle, 1600, 800);

                var call = Assert.Single(clients.Calls, c => c.Key == "OnDPIChange");
                Assert.Equal(SimulatedDevice.Mouse.ToDevice(), call.Value[0]);
                // The DPI values arrive boxed as uint, so the expected array uses 1600u and 800u;
                // boxed ints would not compare equal.
                Assert.Equal(new object[] { 1600u, 800u }, call.Value.Skip(1));
            }
            finally
            {
                GlobalHost.DependencyResolver.Register(typeof(IConnectionManager), () => previous);
            }
        }
    }
}
