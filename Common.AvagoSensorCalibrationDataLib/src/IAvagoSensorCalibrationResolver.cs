using System;
using System.Collections.Concurrent;
using Common.Internal;
using Common.SensorCalibrationLib;
using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Common.AvagoSensorCalibrationDataLib
{
    /// <summary>
    /// Device-side resolver: writes one surface entry for a given lift-off value and switches
    /// calibration on or off.
    /// </summary>
    public interface IDeviceSensorCalibrationResolver_Avago<TSensorData> : ISensorCalibrationResolver, IFeatureResolver<SensorCalibration> where TSensorData : AvagoCalibrationData
    {
        Int32 Id { get; set; }

        /// <summary>
        /// The lift-off value is passed next to the surface data; the entry itself carries no
        /// lift-off field.
        /// </summary>
        Boolean SetSensorCalibration(Device device, UInt32 liftOff, TSensorData data);

        Boolean EnableSensorCalibration(Device device, Boolean bState);
    }

    /// <summary>
    /// Data-side resolver: moves the whole multi-surface calibration set to and from a device as
    /// well as single entries.
    /// </summary>
    public interface IDataSensorCalibrationResolver_Avago<TSensorData, TCalibrationData> : ISensorCalibrationResolver, IFeatureResolver<SensorCalibration> where TSensorData : AvagoCalibrationData where TCalibrationData : AvagoCalibration
    {
        Int32 Id { get; set; }

        /// <summary>
        /// Sets data specific to the device and liftoff
        /// </summary>
        Boolean SetSensorCalibration(Device device, UInt32 liftOff, TSensorData data);

        /// <summary>
        /// Gets all the surface specific data.
        /// </summary>
        /// <param name="item">Modified object</param>
        /// <returns>True - success</returns>
        Boolean GetCalibrationData(ref TCalibrationData item);

        /// <summary>
        /// Sets all the surface specific data.
        /// </summary>
        /// <param name="item">object to be set</param>
        /// <returns>True - success</returns>
        Boolean SetCalibrationData(TCalibrationData item);
    }
}
