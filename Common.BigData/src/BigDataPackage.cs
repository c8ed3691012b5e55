/*
 * Registers BigDataManager as a singleton, so every resolver shares one instance.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.BigData
{
    public class BigDataPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<BigDataManager>(Lifestyle.Singleton);
        }
    }

}
