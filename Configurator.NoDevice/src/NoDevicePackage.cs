using Common.Internal;
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Common.FirmwareCheckLib;

namespace Configurator.NoDevice
{
    public class NoDevicePackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            //single instance, well known, must be defined for all dynamically registered classes
            var instanceRegistration = Lifestyle.Singleton.CreateRegistration<NoDeviceInstance>(container);
            // Registering the concrete type lets NoDevice and NoDeviceFeatureList take it as a
            // constructor argument and share this singleton.
            container.AddRegistration(typeof(NoDeviceInstance), instanceRegistration);
            // Both collections reuse the same registration, so each resolves to that one instance.
            container.AppendToCollection(typeof(IDeviceInstance), instanceRegistration);
            container.AppendToCollection(typeof(IKeyboardInstance), instanceRegistration);

            //system features
            var systemFeaturesRegistration = Lifestyle.Singleton.CreateRegistration<NoSystemFeatures>(container);
            // One NoSystemFeatures singleton serves both the lighting and power interfaces.
            container.AppendToCollection(typeof(ISystemLightingIdleState), systemFeaturesRegistration);
            container.AppendToCollection(typeof(Common.PowerSettingsHandlerLib.ISystemPowerResolver), systemFeaturesRegistration);

            //default feature lists
            container.AppendToCollection(typeof(IConfiguratorFeatures), Lifestyle.Singleton.CreateRegistration<NoDeviceFeatureList>(container));
            // Feature list and configurator are appended like those of real devices, so collection
            // consumers always find one entry.
            container.AppendToCollection(typeof(BaseConfigurator), Lifestyle.Singleton.CreateRegistration<NoDevice>(container));
            // The firmware check never fails, so startup proceeds with no device present.
            container.AppendToCollection(typeof(IFirmwareCheck), Lifestyle.Singleton.CreateRegistration<FirmwareCheckDefault>(container));
        }
    }
}
