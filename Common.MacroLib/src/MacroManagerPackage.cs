/*
 * Registers MacroManager as the IMacroManager, and MacroEventDictionary, both as singletons, so
 * one of each exists per container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.MacroLib
{
    public class MacroManagerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IMacroManager, MacroManager>(Lifestyle.Singleton);
            container.Register<MacroEventDictionary>(Lifestyle.Singleton);
        }
    }
}
