/*
 * Registers the keymap group list and the keymap switch handler as singletons in the
 * SimpleInjector container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.DeviceCallbacks;

namespace Common.SwitchKeymapHandlerLib
{
  public class SwitchKeymapHandlerPackage : IPackage
  {
    public void RegisterServices(Container container)
    {
      // Singleton, so the handler and any other consumer share one group list.
      container.Register<GlobalKeymapSwitchList>(Lifestyle.Singleton);
      container.Register<IRegisterKeymapGroup, KeymapSwitchHandler>(Lifestyle.Singleton);
    }
  }
}
