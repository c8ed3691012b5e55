using Common.Configurator;
using Common.Internal;
using Contract.PollingRateLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.PollingRateLib
{
    /// <summary>
    /// Serves the polling rate of a device: api/PollingRate/getbydevicehandle and putbyfeature.
    /// </summary>
    public class PollingRateController : BaseAdvancedFeatureController<PollingRateCommandFactory>
    {
        #region Constructor

        public PollingRateController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<PollingRateCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/PollingRate/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<PollingRate, PollingRate>(device);
        }

        /// <summary>
        /// PUT api/PollingRate/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]PollingRate item)
        {
            // bool is the result type PutActivePollingRateCommand gives.
            return DoPutByFeature<PollingRate, bool>(item);
        }
    }
}
