/*
 * Registers SensorCalibrationResolver_Zentevik as one shared instance added to the collection for
 * the Zentevik resolver interface, so the container resolves it alongside any other registered
 * implementations.
 */
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

using Common.ZentevikSensorCalibrationDataLib;
using Contract.SensorCalibrationLib;

namespace Resolver.Storage.SensorCalibration_ZentevikLib
{
    public class SensorCalibrationResolverPackage_Zentevik : IPackage
    {
        public void RegisterServices(Container container)
        {
            container.AppendToCollection(
                typeof(IDataSensorCalibrationResolver_Zentevik<ZentevikCalibrationData, ZentevikCalibration>),
                Lifestyle.Singleton.CreateRegistration<SensorCalibrationResolver_Zentevik>(container));
        }
    }
}
