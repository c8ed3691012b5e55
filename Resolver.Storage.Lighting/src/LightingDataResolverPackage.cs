using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.LightingLib;


namespace Resolver.Storage.Lighting
{
    /// <summary>
    /// Registers the lighting resolver as a singleton.
    /// </summary>
    public class LightingDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Appended to a collection, so several IDataLightingResolver implementations can live
            // side by side.
            container.AppendToCollection(typeof(IDataLightingResolver), Lifestyle.Singleton.CreateRegistration<LightingDataResolver>(container));
        }
    }
}
