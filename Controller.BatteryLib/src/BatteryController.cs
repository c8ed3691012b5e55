/*
 * Exposes battery data over Web API. Each action gathers its input, then delegates to base-class
 * helpers with Battery as the feature type. The factory given to the constructor is passed on to
 * the base class.
 */
using System.Collections.Generic;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.BatteryLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.BatteryLib
{
    /// <summary>
    /// Public API for battery information; it handles requests by creating the appropriate commands.
    /// </summary>
    public class BatteryController : BaseAdvancedFeatureController<BatteryCommandFactory>
    {
        public BatteryController(
            ITextLogger logger,
            IConfiguratorManager manager,
            ICommandFactory<BatteryCommandFactory> factory) : base(logger, manager, factory) { }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<Battery, List<Battery>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The handle is resolved through the configurator manager, and the helper receives
            // whatever FindDevice returns.
            var device = _manager.FindDevice(handle);

            return DoGetByDevice<Battery, Battery>(device);
        }
    }
}
