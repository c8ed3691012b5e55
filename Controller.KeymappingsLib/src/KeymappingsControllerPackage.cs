using System.Diagnostics.CodeAnalysis;
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.KeymappingsLib
{
    /// <summary>
    /// The keymappings controller package.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "There are two classes, one for the controller, another for the package.")]
    public class KeymappingsControllerPackage : IPackage
    {
        /// <summary>
        /// Register the KeymappingsCommandFactory as the concrete factory.
        /// </summary>
        /// <param name="container">The injection container object.</param>
        public void RegisterServices(Container container)
        {
            // The transient default lifestyle gives each controller its own factory instance.
            container.Register<ICommandFactory<KeymappingsCommandFactory>, KeymappingsCommandFactory>();
        }
    }
}
