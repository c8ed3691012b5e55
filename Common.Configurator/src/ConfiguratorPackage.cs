/*
 * Registers the configurator services with Simple Injector as singletons. FeatureManager gets one
 * registration added under both of its interfaces, so IFeatureManager and IInternalFeatureManager
 * resolve to the same instance.
 */
using Common.Internal;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.Configurator
{
    public class ConfiguratorPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IConfiguratorManager, ConfiguratorManager>(Lifestyle.Singleton);

            var r = Lifestyle.Singleton.CreateRegistration<FeatureManager>(container);
            container.AddRegistration(typeof (IFeatureManager), r);
            container.AddRegistration(typeof (IInternalFeatureManager), r);
        }
    }
}
