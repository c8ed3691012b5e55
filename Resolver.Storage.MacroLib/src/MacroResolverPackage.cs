/*
 * Registers MacroResolver with a SimpleInjector container as the IDataMacroResolver
 * implementation.
 */
using Common.MacroLib;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Resolver.Storage.MacroLib
{
    public class MacroResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Singleton lifestyle: every consumer of this container shares one MacroResolver
            // instance.
            container.Register<IDataMacroResolver, MacroResolver>(Lifestyle.Singleton);
        }
    }
}
