/*
 * Exposes HTTP actions for DPI that hand the work to inherited helpers, fixing the feature and
 * result type arguments for each call. The logger, manager and factory all go to the base class.
 * The by-handle action first looks up the device for the handle through the manager.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DPILib;
using Controller.BaseController;
using System.Collections.Generic;
using System.Web.Http;

namespace Controller.DPILib
{
    public class DPIController : BaseAdvancedFeatureController<DPICommandFactory>
    {
        #region Constructor

        public DPIController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<DPICommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/DPI/GetAll
        /// </summary>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<DPI, List<DPI>>();
        }

        /// <summary>
        /// GET api/DPI/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // Whatever FindDevice returns, including any null, goes straight to the helper without
            // a check here.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DPI, DPI>(device);
        }

        /// <summary>
        /// PUT api/DPI/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]DPI item)
        {
            return DoPutByFeature<DPI, bool>(item);
        }
    }
}
