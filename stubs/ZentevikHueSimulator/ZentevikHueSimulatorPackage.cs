// Part of the stand-in for the Zentevik Hue bridge (not in the repo): registers the simulated
// bridge that the Hue controller (Controller.ZentevikHueLib) and hub (Hub.ZentevikHue) drive.
using SimpleInjector;
using SimpleInjector.Packaging;

namespace ZentevikHueSimulator
{
    public class ZentevikHueSimulatorPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.RegisterSingleton(new SimulatedHueBridge());
        }
    }
}
