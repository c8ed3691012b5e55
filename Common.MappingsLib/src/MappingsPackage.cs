/*
 * Registers MappingsChecker as the single shared IMappingsChecker instance in the SimpleInjector
 * container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.MappingsLib
{
    public class MappingsPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IMappingsChecker, MappingsChecker>(Lifestyle.Singleton);
        }
    }
}
