using SimpleInjector;
using SimpleInjector.Packaging;

namespace Hub.ZentevikHue
{
    /// <summary>
    /// Registers the relay of the bridge's statuses to the ZentevikHueHub into the SimpleInjector container
    /// </summary>
    public class ZentevikHueHubPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // A singleton, so the one the host's Verify creates at start passes on every status.
            container.Register<ZentevikHueHubRelay>(Lifestyle.Singleton);
        }
    }
}
