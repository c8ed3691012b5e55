/*
 * Adds DPIDataResolver as a singleton to the IDataFeatureResolver<DPI> collection in a
 * SimpleInjector container.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Internal;
using Contract.DPILib;
namespace Resolver.Storage.DPILib
{
    public class DPIDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<DPI>), Lifestyle.Singleton.CreateRegistration<DPIDataResolver>(container));
        }
    }
}
