/*
 * Adds the resolver as a singleton to the container's collection of power management data
 * resolvers, so one instance, its cache and its event subscriptions are shared.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Internal;
using Contract.PowerManagementLib;

namespace Resolver.Storage.PowerManagementLib
{
    public class PowerManagementResolverPackage: IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<PowerManagement>),
                Lifestyle.Singleton.CreateRegistration<PowerManagementResolver>(container));
        }
    }
}
