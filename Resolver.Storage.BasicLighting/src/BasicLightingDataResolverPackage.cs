/*
 * Registers the resolver in the SimpleInjector container as a singleton, so every consumer shares
 * one instance.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.LightingLib;

namespace Resolver.Storage.BasicLighting
{
    public class BasicLightingDataResolverPackage : IPackage
    {
        public BasicLightingDataResolverPackage()
        {
        }

        public void RegisterServices(Container container)
        {
            container.Register<IDataBasicLightingResolver, BasicLightingDataResolver>(Lifestyle.Singleton);
        }
    }
}
