/*
 * Registers GameManager with the SimpleInjector container, so every IGameManager resolve shares
 * one instance.
 */
namespace Common.GameManager
{
    using SimpleInjector;
    using SimpleInjector.Packaging;

    public class GameManagerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<IGameManager, GameManager>(Lifestyle.Singleton);
        }
    }
}
