/*
 * Exposes two Web API actions, getall and getbydevicehandle, for DefaultMappings. Both pass their
 * work to base-class helpers, which run commands built by the injected factory.
 */
using System.Collections.Generic;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Controller.BaseController;

namespace Controller.DefaultMappingsLib
{
    public class DefaultMappingsController : BaseAdvancedFeatureController<DefaultMappingsCommandFactory>
    {
        public DefaultMappingsController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<DefaultMappingsCommandFactory> factory) : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<DefaultMappings, List<DefaultMappings>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The configurator manager first turns the handle into a Device, and this method
            // passes on whatever it returns without checking it.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<DefaultMappings, DefaultMappings>(device);
        }
    }
}
