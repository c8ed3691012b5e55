using Common.Configurator;
using Common.Internal;
using Contract.DPILimitsLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.DPILimitsLib
{
    /// <summary>
    /// Serves the DPI limits of a device: api/DPILimits/getbydevicehandle.
    /// </summary>
    public class DPILimitsController : BaseAdvancedFeatureController<DPILimitsCommandFactory>
    {
        #region Constructor

        public DPILimitsController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<DPILimitsCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/DPILimits/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DPILimits, DPILimits>(device);
        }
    }
}
