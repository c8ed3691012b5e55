/*
 * Registers the lighting command factory and the controller with the SimpleInjector container,
 * both transient, so each resolve builds new instances.
 */
using System.Web.Http;
using SimpleInjector;
using SimpleInjector.Packaging;
using Common.Configurator;
using SimpleInjector.Diagnostics;

namespace Controller.BasicLightingEffectsLib
{
    public class BasicLightingEffectsControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // ControllerFactory instance
            container.Register<ICommandFactory<BasicLightingEffectsCommandFactory>, BasicLightingEffectsCommandFactory>();

            // Controller instance
            var registration = Lifestyle.Transient.CreateRegistration<BasicLightingEffectsController>(container);
            // Web API disposes controllers after each request, so the disposable transient warning
            // is silenced.
            registration.SuppressDiagnosticWarning(DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(BasicLightingEffectsController), registration);
        }
    }
}
