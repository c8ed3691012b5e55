/*
 * Registers DeviceAndNatashaHandler as one shared singleton in the SimpleInjector container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.ApplicationEventsHandlerLib
{
    public class ApplicationEventsHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<DeviceAndNatashaHandler>(Lifestyle.Singleton);
        }
    }
}
