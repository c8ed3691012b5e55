using System;
using Contract.Common;
using Contract.SensorCalibrationLib;

namespace Common.SensorCalibrationLib
{
    /// <summary>
    /// The calibration and surface calls on a device's SensorCalibration resolver. The controller
    /// commands (038) cast the configurator's IFeatureResolver&lt;SensorCalibration&gt; to this; the
    /// Zentevik and Avago data and device resolvers implement it. Each call reports success as a
    /// bool, and the ref calls hand back the stored surface.
    /// </summary>
    public interface ISensorCalibrationResolver
    {
        /// <summary>
        /// Makes the surface with this guid the active one and starts calibrating on it.
        /// </summary>
        bool StartCalibration(Device device, SurfaceID surface, Guid guid);

        bool StopCalibration(Device device);

        /// <summary>
        /// Adds a surface to the device's list; a guid the device already holds is refused.
        /// </summary>
        bool AddSurface(Device device, ref Surface surface);

        /// <summary>
        /// Looks the surface up by surface.Id and replaces the argument with the stored one.
        /// </summary>
        bool GetSurface(Device device, ref Surface surface);

        /// <summary>
        /// Gives the stored surface with surface.Id the name surface.Name.
        /// </summary>
        bool RenameSurface(Device device, Surface surface);

        bool DeleteSurface(Device device, Guid guid);
    }
}
