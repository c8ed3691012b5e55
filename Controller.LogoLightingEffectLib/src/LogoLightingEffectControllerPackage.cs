/*
 * Registers the logo lighting command factory for its interface and the controller as transient,
 * suppressing the disposable-transient diagnostic.
 */
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.LogoLightingEffectLib
{
    public class LogoLightingEffectControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<Common.Configurator.ICommandFactory<LogoLightingEffectCommandFactory>, LogoLightingEffectCommandFactory>();

            // An explicit registration is built so the diagnostic warning can be suppressed before
            // it is added.
            var reg = Lifestyle.Transient.CreateRegistration<LogoLightingEffectController>(container);
            reg.SuppressDiagnosticWarning(SimpleInjector.Diagnostics.DiagnosticType.DisposableTransientComponent, "done by web api");
            container.AddRegistration(typeof(LogoLightingEffectController), reg);
        }
    }
}
