/*
 * Adds UISettingsDataResolver as a singleton to SimpleInjector's IDataFeatureResolver<UISettings>
 * collection, so every resolution shares one instance and its stored settings.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Internal;
using Contract.UISettingsLib;
namespace Resolver.Storage.UISettingsLib
{
    public class UISettingsDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(typeof(IDataFeatureResolver<UISettings>), Lifestyle.Singleton.CreateRegistration<UISettingsDataResolver>(container));
        }
    }
}
