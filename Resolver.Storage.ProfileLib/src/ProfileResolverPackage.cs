/*
 * Adds ProfileResolver to the container's IDataProfileResolver collection as a singleton, so one
 * instance holds the profile cache and its event subscriptions.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common;
using Common.ProfileLib;

namespace Resolver.Storage.ProfileLib
{
    public class ProfileResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataProfileResolver),
                Lifestyle.Singleton.CreateRegistration<ProfileResolver>(container));            
        }
    }
}
