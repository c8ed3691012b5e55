using Common.Configurator;
using Common.Internal;
using Contract.DPIStagesLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.DPIStagesLib
{
    /// <summary>
    /// Serves the DPI stages of a device: api/DPIStages/getbydevicehandle and putbyfeature.
    /// </summary>
    public class DPIStagesController : BaseAdvancedFeatureController<DPIStagesCommandFactory>
    {
        #region Constructor

        public DPIStagesController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<DPIStagesCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/DPIStages/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DPIStages, DPIStages>(device);
        }

        /// <summary>
        /// PUT api/DPIStages/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]DPIStages item)
        {
            // bool is the result type PutActiveDPIStagesCommand gives.
            return DoPutByFeature<DPIStages, bool>(item);
        }
    }
}
