/*
 * Registers OnScreenDisplay as a singleton IOnScreenDisplay, so its callback subscriptions happen
 * once per container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.OnScreenDisplayLib
{
    public class OnScreenDisplayPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IOnScreenDisplay, OnScreenDisplay>(Lifestyle.Singleton);
        }
    }
}
