/*
 * Registers DeviceController with the SimpleInjector container as transient, through an explicit
 * registration so one diagnostic warning can be switched off for it.
 */
using SimpleInjector;
using SimpleInjector.Packaging;
using SimpleInjector.Diagnostics;

namespace Controller.DeviceLib
{
    /// <summary>
    /// Registers the device controller with the container.
    /// </summary>
    public class DeviceControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Controller instance
            var registration = Lifestyle.Transient.CreateRegistration<DeviceController>(container);
            // Web API disposes controllers after each request, so the container's
            // disposable-transient warning is silenced.
            registration.SuppressDiagnosticWarning(DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(DeviceController), registration);
        }
    }
}
