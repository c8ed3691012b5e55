namespace Common.ZentevikSensorCalibrationDataLib
{   
    using Common.Internal;
    using Common.SensorCalibrationLib;
    using Contract.SensorCalibrationLib;
    using Contract.Common;

    /// <summary>
    /// House data handling as in Get and set calibration data and sensor specific calibration
    /// </summary>
    /// <typeparam name="TSensorData"> Value shall be of type ZentevikCalibrationData</typeparam>    
    public interface IDataSensorCalibrationResolver_Zentevik<TSensorData, TCalibrationData> : ISensorCalibrationResolver, IFeatureResolver<SensorCalibration> 
        where TSensorData : ZentevikCalibrationData 
        where TCalibrationData : ZentevikCalibration
    {
        /// <summary>
        /// Version ID of record
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// Writes one surface calibration for the given device at the given lift-off distance. The
        /// return value reports success.
        /// </summary>
        bool SetSensorCalibration(Device device, uint liftOff, TSensorData data);
        /// <summary>
        /// The caller passes in an instance that the implementation fills in or replaces, which is
        /// why it is passed by reference.
        /// </summary>
        bool GetCalibrationData(ref TCalibrationData item);
        bool SetCalibrationData(TCalibrationData item);
    }

    /// <summary>
    /// Device Calibration handling
    /// </summary>
    public interface IDeviceSensorCalibrationResolver_Zentevik<TSensorData> : ISensorCalibrationResolver, IFeatureResolver<SensorCalibration> where TSensorData : ZentevikCalibrationData
    {
        /// <summary>
        /// Version ID of record
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// The same per-surface write as the data resolver, so a class can implement both
        /// interfaces with one method.
        /// </summary>
        bool SetSensorCalibration(Device device, uint liftOff, TSensorData data);
        /// <summary>
        /// bState true turns sensor calibration on for the device and false turns it off.
        /// </summary>
        bool EnableSensorCalibration(Device device, bool bState);
    }
}; //end namespace
