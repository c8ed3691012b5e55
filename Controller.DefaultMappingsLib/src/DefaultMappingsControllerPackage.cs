/*
 * Registers DefaultMappingsCommandFactory in the SimpleInjector container, with the container's
 * default lifestyle, as the ICommandFactory that the controller's constructor asks for.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Configurator;

namespace Controller.DefaultMappingsLib
{
    public class DefaultMappingsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<DefaultMappingsCommandFactory>, DefaultMappingsCommandFactory>();
        }
    }
}
