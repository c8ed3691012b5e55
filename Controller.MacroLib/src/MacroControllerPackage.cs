/*
 * Registers the command factory with the SimpleInjector container as one shared instance, so every
 * consumer of IMacroCommandFactory receives the same MacroCommandFactory.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.MacroLib;

namespace Controller.MacroLib
{
    public class MacroControllerPackage:IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IMacroCommandFactory, MacroCommandFactory>(Lifestyle.Singleton);
        }
    }
}
