/*
 * Registers ZentevikHueController as transient, building the registration separately so that its
 * disposable-transient diagnostic can be suppressed before it is added to the container.
 */
using SimpleInjector;
using SimpleInjector.Diagnostics;
using SimpleInjector.Packaging;

namespace Controller.ZentevikHueLib
{
    /// <summary>
    /// Registers the Hue controller into the SimpleInjector container
    /// </summary>
    public class ZentevikHueControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            var registration = Lifestyle.Transient.CreateRegistration<ZentevikHueController>(container);
            // SimpleInjector never disposes transient components, so it flags disposable ones; the
            // justification text states that disposal happens elsewhere.
            registration.SuppressDiagnosticWarning(DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(ZentevikHueController), registration);
        }
    }
}
