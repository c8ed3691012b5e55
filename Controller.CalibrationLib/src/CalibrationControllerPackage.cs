/*
 * Registers the calibration command factory in the SimpleInjector container, so the controller's
 * ICommandFactory<CalibrationCommandFactory> dependency resolves to it.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.CalibrationLib
{
    public class CalibrationControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<CalibrationCommandFactory>,CalibrationCommandFactory>();
        }
    }
}
