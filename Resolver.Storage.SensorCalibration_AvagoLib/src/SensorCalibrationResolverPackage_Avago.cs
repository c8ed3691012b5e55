/*
 * Registers the Avago sensor calibration resolver with the SimpleInjector container as a
 * singleton, appended to the collection of IDataSensorCalibrationResolver_Avago implementations.
 */
using Common.AvagoSensorCalibrationDataLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver.Storage.SensorCalibration_AvagoLib
{
	public class SensorCalibrationResolverPackage_Avago : IPackage
	{
		public void RegisterServices(Container container)
		{
			container.AppendToCollection(typeof(IDataSensorCalibrationResolver_Avago<AvagoCalibrationData, AvagoCalibration>), Lifestyle.Singleton.CreateRegistration<SensorCalibrationResolver_Avago>(container));
		}
	}
}
