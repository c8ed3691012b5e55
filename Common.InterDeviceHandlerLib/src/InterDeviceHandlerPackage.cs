/*
 * Registers GlobalInterDeviceList and InterDeviceHandler as singletons, so the handler behind
 * IRegisterInterDeviceGroup shares one group list.
 */
using Common.DeviceCallbacks;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.InterDeviceHandlerLib
{
    public class InterDeviceHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<GlobalInterDeviceList>(Lifestyle.Singleton);
            container.Register<IRegisterInterDeviceGroup, InterDeviceHandler>(Lifestyle.Singleton);
        }
    }
}
