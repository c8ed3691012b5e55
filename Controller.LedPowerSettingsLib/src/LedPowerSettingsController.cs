using Common.Configurator;
using Common.Internal;
using Contract.LedPowerSettingsLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.LedPowerSettingsLib
{
    /// <summary>
    /// Serves the idle / display-off lighting settings of a device:
    /// api/LedPowerSettings/getbydevicehandle and putbyfeature.
    /// </summary>
    public class LedPowerSettingsController : BaseAdvancedFeatureController<LedPowerSettingsCommandFactory>
    {
        #region Constructor

        public LedPowerSettingsController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<LedPowerSettingsCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/LedPowerSettings/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<LedPowerSettings, LedPowerSettings>(device);
        }

        /// <summary>
        /// PUT api/LedPowerSettings/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]LedPowerSettings item)
        {
            // bool is the result type PutActiveLedPowerSettingsCommand gives.
            return DoPutByFeature<LedPowerSettings, bool>(item);
        }
    }
}
