using Common.Configurator;
using Common.Internal;
using Contract.DedicatedMatPowerIndicatorLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.DedicatedMatPowerIndicatorLib
{
    /// <summary>
    /// Serves the mat power indicator of a device: api/DedicatedMatPowerIndicator/getbydevicehandle and putbyfeature.
    /// </summary>
    public class DedicatedMatPowerIndicatorController : BaseAdvancedFeatureController<DedicatedMatPowerIndicatorCommandFactory>
    {
        #region Constructor

        public DedicatedMatPowerIndicatorController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<DedicatedMatPowerIndicatorCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/DedicatedMatPowerIndicator/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DedicatedMatPowerIndicator, DedicatedMatPowerIndicator>(device);
        }

        /// <summary>
        /// PUT api/DedicatedMatPowerIndicator/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]DedicatedMatPowerIndicator item)
        {
            // bool is the result type PutActiveDedicatedMatPowerIndicatorCommand gives.
            return DoPutByFeature<DedicatedMatPowerIndicator, bool>(item);
        }
    }
}
