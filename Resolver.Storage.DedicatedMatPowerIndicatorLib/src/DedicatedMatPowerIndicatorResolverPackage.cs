/*
 * Appends the resolver as a singleton to the container's
 * IDataFeatureResolver<DedicatedMatPowerIndicator> collection, so one shared instance exists and
 * its constructor's event subscriptions happen once.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Contract.DedicatedMatPowerIndicatorLib;

namespace Resolver.Storage.DedicatedMatPowerIndicatorLib
{
  public class DedicatedMatPowerIndicatorResolverPackage : IPackage
  {
    public void RegisterServices(Container container)
    {
      container.AppendToCollection(typeof(IDataFeatureResolver<DedicatedMatPowerIndicator>),
                                   Lifestyle.Singleton.CreateRegistration<DedicatedMatPowerIndicatorResolver>(container));
    }
  }
}
