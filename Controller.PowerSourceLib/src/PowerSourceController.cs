using Controller.BaseController;
using Contract.PowerSourceLib;
using Common.Configurator;
using Common.Internal;
using System.Web.Http;
using Contract.Common;

namespace Controller.PowerSourceLib
{
    /// <summary>
    /// WebAPI controller class for the Power Source  ("source")
    /// </summary>
    public class PowerSourceController : BaseAdvancedFeatureController<PowerSourceCommandFactory>
    {
        /// <summary>
        /// Every dependency goes straight to the base class; the factory arrives through its
        /// ICommandFactory interface, resolved from the container.
        /// </summary>
        public PowerSourceController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<PowerSourceCommandFactory> factory) : base(logger, manager, factory) { }

        /// <summary>
        /// Get power source connected to a device, referenced by its handle.
        /// </summary>
        /// <param name="handle">Connected device's handle</param>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle) {
            // The handle is not checked here; whatever FindDevice returns, including null, is
            // passed on unchanged.
            Device d = _manager.FindDevice(handle);
            // Both type arguments are PowerSource, which matches what GetActivePowerSourceCommand
            // is declared with.
            return DoGetByDevice<PowerSource, PowerSource>(d);
        }
    }
}
