using Controller.UISettingsLib;
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Configurator;
using Common.Internal;

namespace Controller.UISettingsLib
{
    /// <summary>
    /// A UISettingsControllerPackage class implements IPackage registration interface for UISettings Controller.
    /// </summary>
    public class UISettingsControllerPackage : IPackage
    {
        /// <summary>
        /// This method RegistersService in container
        /// </summary>
        /// <param name="container"></param>
        public void RegisterServices(Container container)
        {
            // With no lifestyle given, SimpleInjector uses transient, so each controller gets a
            // new factory. The controller itself is not registered here.
            container.Register<ICommandFactory<UISettingsCommandFactory>, UISettingsCommandFactory>();
        }
    }
}
