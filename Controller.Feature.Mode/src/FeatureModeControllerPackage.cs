using Common.Configurator;
using Controller.Feature.Mode;
using SimpleInjector;
using SimpleInjector.Packaging;

/// <summary>
/// The Controller namespace.
/// </summary>
namespace Controller.Feature.Mode
{
    /// <summary>
    /// Shows which dependencies should be resolved for this assembly.
    /// All controllers are resolved through their ICommandFactory.
    /// </summary>
    /// <seealso cref="SimpleInjector.Packaging.IPackage" />
    public class FeatureModeControllerPackage : IPackage
    {
        /// <inheritdoc />
        /// <summary>
        /// Registers the services.
        /// </summary>
        /// <param name="container">The container.</param>
        public void RegisterServices(Container container)
        {
            // No lifestyle is given, so SimpleInjector creates a new factory per resolution; the
            // controller's constructor asks for this exact closed interface.
            container.Register<ICommandFactory<FeatureModeCommandFactory>, FeatureModeCommandFactory>();
        }
    }
}
