/*
 * Registers the Charlotte types with a Simple Injector container as singletons and adds the
 * Charlotte configurator to the BaseConfigurator collection.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.Configurator;

namespace Configurator.Charlotte
{
    public class CharlottePackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // One registration object is shared by the concrete type and both interface
            // collections, so all three resolve the same singleton instance.
            var instanceRegistration = Lifestyle.Singleton.CreateRegistration<CharlotteDeviceInstance>(container);
            container.AddRegistration(typeof(CharlotteDeviceInstance), instanceRegistration);
            // for collections
            container.AppendToCollection(typeof(Common.Internal.IDeviceInstance), instanceRegistration);
            container.AppendToCollection(typeof(Common.Internal.IKeyboardInstance), instanceRegistration);

            var featureListRegistration = Lifestyle.Singleton.CreateRegistration<CharlotteFeatureList>(container);
            container.AddRegistration(typeof(CharlotteFeatureList), featureListRegistration);
            container.AppendToCollection(typeof(IConfiguratorFeatures), featureListRegistration);

            // As a singleton, the one CharlotteFeatureImpl keeps the Configurator back-reference
            // set by the Charlotte constructor.
            container.Register<CharlotteFeatureImpl>(Lifestyle.Singleton);
            container.Register<CharlotteProfileToDevice>(Lifestyle.Singleton);
            container.Register<DeviceCharlotteFeatureImpl>(Lifestyle.Singleton);
            container.Register<DataCharlotteFeatureImpl>(Lifestyle.Singleton);

            // The container supplies Charlotte's constructor dependencies, including the
            // registrations above.
            container.AppendToCollection(typeof(BaseConfigurator), Lifestyle.Singleton.CreateRegistration<Charlotte>(container));
        }
    }
}
