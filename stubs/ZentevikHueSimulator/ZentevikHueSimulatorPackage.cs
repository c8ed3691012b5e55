// Part of the stand-in for the Zentevik Hue service (not in the repo): registers the simulated
// bridge, its controller and the relay of its statuses to the ZentevikHueHub.
using SimpleInjector;
using SimpleInjector.Diagnostics;
using SimpleInjector.Packaging;

namespace ZentevikHueSimulator
{
    public class ZentevikHueSimulatorPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            var bridge = new SimulatedHueBridge();
            container.RegisterSingleton(bridge);
            container.RegisterSingleton(new ZentevikHueHubRelay(bridge));

            var registration = Lifestyle.Transient.CreateRegistration<ZentevikHueController>(container);
            registration.SuppressDiagnosticWarning(DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(ZentevikHueController), registration);
        }
    }
}
