using Contract.SensorCalibrationLib;
using System.Net.Http;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>The surface calibration calls on the service's api/SensorCalibration actions.</summary>
    public partial class SensorCalibrationClient
    {
        /// <summary>The device's calibration with its surfaces; null when the call fails.</summary>
        public SensorCalibration GetByDeviceHandleSync(long handle)
        {
            return HttpConnectionHelper.RunSync(() => _http.GetByDeviceHandleAsync<SensorCalibration>("SensorCalibration", handle));
        }

        public bool Set(SensorCalibration calibration)
        {
            return HttpConnectionHelper.RunSync(() => _http.PutByFeatureAsync("SensorCalibration", calibration));
        }

        /// <summary>
        /// Adds a surface to the device (addsurface); surface becomes the service's copy (with the
        /// id it was given). False, leaving surface, when it was not added.
        /// </summary>
        public bool AddSurface(long handle, ref Surface surface)
        {
            Surface request = surface;
            Surface added = HttpConnectionHelper.RunSync(() => _http.SendAsync<Surface>(HttpMethod.Post, "api/SensorCalibration/addsurface?handle=" + handle, request));
            if (added == null)
                return false;
            surface = added;
            return true;
        }
    }
}
