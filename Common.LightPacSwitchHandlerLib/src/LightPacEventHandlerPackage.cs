/*
 * Registers the light-pac list and switch handler with SimpleInjector as singletons, so every
 * consumer of IRegisterLightPacSwitch shares one handler, one list and one event subscription.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using SimpleInjector.Advanced;
using Common.LightingLib;
using Common.Internal;
using Common.DeviceCallbacks;
using Common.GlobalAppSettingsLib;
using Contract.LightingEffectsLib;

namespace Common.LightPacSwitchHandlerLib
{
    public class LightPacEventHandlerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<GlobalLightPacSwitchList>(Lifestyle.Singleton);
            container.Register<IRegisterLightPacSwitch, LightPacSwitchHandler>(Lifestyle.Singleton);
        }
    }
}
