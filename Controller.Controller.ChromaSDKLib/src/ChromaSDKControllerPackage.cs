using SimpleInjector;
using SimpleInjector.Diagnostics;
using SimpleInjector.Packaging;

namespace Controller.Controller.ChromaSDKLib
{
    /// <summary>
    /// Makes this controller a package the host loads, and registers the controller with the
    /// container.
    /// </summary>
    public class ChromaSDKControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            var registration = Lifestyle.Transient.CreateRegistration<ChromaSDKController>(container);
            // Web API disposes the controller after each request.
            registration.SuppressDiagnosticWarning(DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(ChromaSDKController), registration);
        }
    }
}
