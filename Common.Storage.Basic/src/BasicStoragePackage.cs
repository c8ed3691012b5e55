/*
 * Registers BasicXmlWriter as the single shared ILocalWriter instance in a SimpleInjector
 * container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.Storage.Basic
{
    public class BasicStoragePackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ILocalWriter, BasicXmlWriter>(Lifestyle.Singleton);
        }
    }
}
