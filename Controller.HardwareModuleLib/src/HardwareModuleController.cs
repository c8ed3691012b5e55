using Common.Configurator;
using Common.Internal;
using Contract.HardwareModuleLib;
using System.Collections.Generic;
using System.Web.Http;
using Controller.BaseController;

namespace Controller.HardwareModuleLib
{   
    /// <summary>
    /// Web Api controller for HardwareModule
    /// </summary>
    public class HardwareModuleController : BaseAdvancedFeatureController<HardwareModuleCommandFactory>
    {
        /// <summary>
        /// an arg taking constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="manager"></param>
        /// <param name="factory"></param>
        public HardwareModuleController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<HardwareModuleCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }
        
        /// <summary>
        /// Web Api method to get a list of all HardwareModule for all devices
        /// </summary>
        /// <returns>A list of HardwareModule for all devices</returns>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            // The type arguments must match those the factory's GetAllCommand casts to, or that
            // cast yields null.
            return DoGetAll<HardwareModule, List<HardwareModule>>();
        }
        
        /// <summary>
        /// Web Api method to get the HardwareModule for a particular device
        /// </summary>
        /// <param name="handle">the device's unique identifier</param>
        /// <returns>a HardwareModule for the device found</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The handle is resolved to a device here, and whatever FindDevice returns, including
            // null for an unknown handle, goes straight to DoGetByDevice.
            var device = _manager.FindDevice(handle);
            // Both type arguments are HardwareModule, matching the single-device command the
            // factory builds.
            return DoGetByDevice<HardwareModule, HardwareModule>(device);
        }

    }
}
