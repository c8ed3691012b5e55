using Common.ZentevikSensorCalibrationDataLib;
using Contract.SensorCalibrationLib;

namespace Resolver.Storage.SensorCalibration_ZentevikLib
{
    public class CalibrationInfo_Zentevik
    {
        /// <summary>
        /// Storage key for the SensorCalibration record in a device's calibrations file;
        /// ZENTEVIK_DATA keys the sensor data in the same file.
        /// </summary>
        public static readonly string SENSORCAL_ZENTEVIK = "SensorCalibration_Zentevik";
        public static readonly string ZENTEVIK_DATA = "ZentevikCalibrationData";

        public SensorCalibration SensorCalibration { get; set; }

        public ZentevikCalibration ZentevikCalibration { get; set; }

        /// <summary>
        /// Both parts start non-null so callers can dereference them before a load fills them in.
        /// </summary>
        public CalibrationInfo_Zentevik()
        {
            SensorCalibration = new SensorCalibration();
            ZentevikCalibration = new ZentevikCalibration();
        }
    }
}
