/*
 * Registers the shared profile list and the profile switch handler as container singletons.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.DeviceCallbacks;

namespace Common.ProfileEventHandlerLib
{
    public class ProfileEventHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<GlobalProfileSwitchList>(Lifestyle.Singleton);
            // As a singleton, the handler is built once per container, so its constructor
            // subscribes to the switch event only once.
            container.Register<IRegisterProfileSwitch, ProfileSwitchHandler>(Lifestyle.Singleton);
        }
    }
}
