/*
 * Registers the global shortcuts manager with the SimpleInjector container.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Common.GlobalShortcutsLib
{
    public class GlobalShortcutsPackage : IPackage
    {
        //---  --     -  -   -      Methods      -   -   -  --  ---//

        public void RegisterServices(Container container)
        {
            // Singleton, so the constructor runs once per container and subscribes to settings
            // loads only once.
            container.Register<IGlobalShortcutsManager, GlobalShortcutsManager>(Lifestyle.Singleton);
        }
    }
}
