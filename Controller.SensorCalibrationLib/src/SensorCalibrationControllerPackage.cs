/*
 * Registers the sensor calibration command factory with the SimpleInjector container under
 * ICommandFactory of its own type, which the controller's constructor requests.
 */
using Common.Configurator;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.SensorCalibrationLib
{
    public class SensorCalibrationControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.Register<ICommandFactory<SensorCalibrationCommandFactory>, SensorCalibrationCommandFactory>();
        }
    }
}
