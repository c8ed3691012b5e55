using Common.Configurator;
using Common.Internal;
using Contract.GamingModeLib;
using Controller.BaseController;
using System.Web.Http;

namespace Controller.GamingModeLib
{
    /// <summary>
    /// Serves the gaming mode of a device: api/GamingMode/getbydevicehandle and putbyfeature.
    /// </summary>
    public class GamingModeController : BaseAdvancedFeatureController<GamingModeCommandFactory>
    {
        #region Constructor

        public GamingModeController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<GamingModeCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        #endregion


        /// <summary>
        /// GET api/GamingMode/GetByDeviceHandle
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // An unknown handle gives a null device, which the base controller answers with a 500.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<GamingMode, GamingMode>(device);
        }

        /// <summary>
        /// PUT api/GamingMode/PutByFeature
        /// </summary>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]GamingMode item)
        {
            // bool is the result type PutActiveGamingModeCommand gives.
            return DoPutByFeature<GamingMode, bool>(item);
        }
    }
}
