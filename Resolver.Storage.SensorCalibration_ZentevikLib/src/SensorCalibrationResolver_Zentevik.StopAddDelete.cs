using System;

using Common.SensorCalibrationLib;

using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Resolver.Storage.SensorCalibration_ZentevikLib
{
    /// <summary>
    /// The members of ISensorCalibrationResolver and IFeatureResolver that the other half leaves
    /// out, written as the Avago twin (339) has them.
    /// </summary>
    public partial class SensorCalibrationResolver_Zentevik
    {
        /// <summary>
        /// Stopping is the device's business: the stored record keeps its surfaces and active
        /// surface, and the preset data is reset when the device reports Stopped through the
        /// calibration callback. Returns false for a device whose calibration is not loaded.
        /// </summary>
        public virtual bool StopCalibration(Device device)
        {
            return device != null && _calibrations.ContainsKey(device.Handle);
        }

        /// <summary>
        /// The record is created when the device is loaded (saved file or default), never
        /// through Add.
        /// </summary>
        public virtual bool Add(ref SensorCalibration item)
        {
            throw new NotSupportedException();
        }

        public virtual bool Delete(SensorCalibration item)
        {
            throw new NotSupportedException();
        }
    }
}
