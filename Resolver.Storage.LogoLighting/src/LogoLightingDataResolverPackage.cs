using SimpleInjector;
using SimpleInjector.Packaging;
using Common.LightingLib;

namespace Resolver.Storage.LogoLighting
{
    public class LogoLightingDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // One resolver serves every profile event for the container's lifetime.
            container.Register<IDataLogoLightingResolver, LogoLightingDataResolver>(Lifestyle.Singleton);
        }
    }
}
