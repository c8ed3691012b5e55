using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.OnBoardMemLib {
    // Assembly is interfaced with Configurator via the SimpleInjector

    public class OnBoardMemControllerPackage : IPackage {
        /// <summary>
        /// Wires this assembly into the configurator; the configurator resolves the on-board memory
        /// command factory through this registration.
        /// </summary>
        public void RegisterServices(Container container) {
            // Registered as transient by default, so every resolve of the factory interface yields
            // a new OnBoardMemCommandFactory.
            container.Register<ICommandFactory<OnBoardMemCommandFactory>, OnBoardMemCommandFactory>();
        }
    }
}
