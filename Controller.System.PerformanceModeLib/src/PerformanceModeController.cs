/*
 * Exposes performance modes over Web API through three actions that delegate to the base
 * controller's helpers, which obtain their commands from the injected
 * PerformanceModeCommandFactory. Get by handle first resolves a device through the shared manager,
 * and put takes the mode from the request body. The accompanying package registers the factory
 * with SimpleInjector so that the controller's factory parameter can be resolved.
 */
using Contract.System.PerformanceModeLib;
using Controller.BaseController;
using Controller.System.PerformanceModeLib.Commands;
using System.Collections.Generic;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Controller.System.PerformanceModeLib;
using Contract.Common;
using SimpleInjector;
using SimpleInjector.Packaging;

namespace Controller.System.PerformanceModeLib
{
    public class PerformanceModeController : BaseAdvancedFeatureController<PerformanceModeCommandFactory>
    {
        /// <summary>
        /// ctr
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="manager"></param>
        /// <param name="factory"></param>
        public PerformanceModeController(ITextLogger logger
            , IConfiguratorManager manager
            , ICommandFactory<PerformanceModeCommandFactory> factory) 
            : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<PerformanceMode, List<PerformanceMode>>();
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The lookup result goes straight to the command, with no check here for an unknown
            // handle.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<PerformanceMode, PerformanceMode>(device);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] PerformanceMode item)
        {
            return DoPutByFeature<PerformanceMode, bool>(item);
        }
    }

    public class PerformanceModeControllerPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Maps the factory interface to its concrete class, so that resolving
            // PerformanceModeController can supply its factory argument.
            container.Register<ICommandFactory<PerformanceModeCommandFactory>, PerformanceModeCommandFactory>();
        }
    }
}
