using System.Linq;
using Common.Configurator;
using Common.Internal;
using Contract.BatteryLib;
using Contract.Common;
using DeviceSimulator;
using SimpleInjector; using SimpleInjector.Advanced;
using Xunit;
using Xunit.Abstractions;
namespace Program.Tests
{
    [Collection("SignalR GlobalHost")]
    public class ScratchDeviceSim
    {
        readonly ITestOutputHelper _out; public ScratchDeviceSim(ITestOutputHelper o) { _out = o; }
        class RealBattery : IDeviceFeatureResolver<Battery> { public int Id { get; set; } public bool Add(ref Battery i) => false; public bool Delete(Battery i) => false; public bool Get(ref Battery i) { i.BatteryPercentage = 42; return true; } public bool Set(Battery i) => true; }
        [Fact]
        public void Scratch()
        {
            var c = (Container)typeof(DeviceTests).GetMethod("Compose", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            c.Options.AllowOverridingRegistrations = false;
            c.AppendToCollection(typeof(IDeviceFeatureResolver<Battery>), Lifestyle.Singleton.CreateRegistration<RealBattery>(c));
            try { c.Verify(); _out.WriteLine("verify ok"); } catch (System.Exception e) { _out.WriteLine("VERIFY: " + e.Message); }
            _out.WriteLine(string.Join(",", c.GetAllInstances<IDeviceFeatureResolver<Battery>>().Select(x => x.GetType().Name)));
            _out.WriteLine(c.GetInstance<IDeviceFeatureResolver<Contract.DPILib.DPI>>().GetType().Name);
            var mgr = c.GetInstance<IConfiguratorManager>();
            c.GetInstance<Common.DeviceDetection.IDeviceDetection>();
            var dev = mgr.FindDevice(SimulatedDevice.Mouse.Handle);
            _out.WriteLine("found " + dev?.Name + " configurators " + string.Join(",", mgr.Configurators.Select(x => x.GetType().Name)));
            var b = new Battery { Device = dev };
            var impl = c.GetInstance<SimulatedMouseFeatureImpl>();
            _out.WriteLine("get " + ((IFeatureResolver<Battery>)impl).Get(ref b) + " " + b.BatteryPercentage);
            var d = new Contract.DPILib.DPI { Device = dev, X = 1200, Y = 1200 };
            _out.WriteLine("set " + ((IFeatureResolver<Contract.DPILib.DPI>)impl).Set(d));
            var d2 = new Contract.DPILib.DPI { Device = dev };
            foreach (var r in SimpleInjector.Diagnostics.Analyzer.Analyze(c)) _out.WriteLine("DIAG " + r.Description);
            _out.WriteLine("get " + ((IFeatureResolver<Contract.DPILib.DPI>)impl).Get(ref d2) + " " + d2.X + " same=" + ReferenceEquals(d, d2));
        }
    }
}
