/*
 * Exposes an HTTP action that looks up a device by its handle through the configurator manager,
 * then returns that device's power switch through the base controller's by-device get.
 */
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.PowerSwitchLib;
using Controller.BaseController;
using Controller.PowerSwitchLib.Commands;

namespace Controller.PowerSwitchLib
{
    public class PowerSwitchController : BaseAdvancedFeatureController<PowerSwitchCommandFactory>
    {
        public PowerSwitchController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<PowerSwitchCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        /// <summary>
        /// Web API routes this by the action name getbydevicehandle, not by the method name.
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {

            Device device = _manager.FindDevice(handle);
            return this.DoGetByDevice<PowerSwitch, PowerSwitch>(device);
        }
    }
}
