/*
 * Registers the GUID dispatcher and the mapping registration manager as SimpleInjector singletons,
 * so each resolves to one shared instance.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.DeviceCallbacks
{
    public class DeviceCallbacksPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Registered by concrete type, so consumers resolve GUIDCallback itself rather than an
            // interface.
            container.Register<GUIDCallback>(Lifestyle.Singleton);
            container.Register<IMappingCallbackManager, MappingCallbackManager>(Lifestyle.Singleton);
        }
    }
}
