/*
 * Web API controller with three lighting actions, each handing off to a base-class helper that
 * gets its command from the injected factory. The type arguments at each call must match the ones
 * the factory's commands use, or the factory's casts return null.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Controller.BaseController;
using System.Collections.Generic;
using System.Web.Http;

namespace Controller.System.LightingLib
{
	public class SystemLightingController
		: BaseAdvancedFeatureController<SystemLightingCommandFactory>
	{
		public SystemLightingController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<SystemLightingCommandFactory> factory)
			: base(logger, manager, factory)
		{
		}

		[ActionName("getall")]
		public IHttpActionResult GetAll()
		{
			return DoGetAll<Contract.System.LightingLib.SystemLighting, List<Contract.System.LightingLib.SystemLighting>>();
		}

		[ActionName("getbydevicehandle")]
		public IHttpActionResult Get(long handle)
		{
			// The handle is turned into a Device through the manager before the get command is
			// built.
			Device device = _manager.FindDevice(handle);

			return DoGetByDevice<Contract.System.LightingLib.SystemLighting, Contract.System.LightingLib.SystemLighting>(device);
		}

		[ActionName("putbyfeature")]
		public IHttpActionResult Put([FromBody] Contract.System.LightingLib.SystemLighting item)
		{
			return DoPutByFeature<Contract.System.LightingLib.SystemLighting, bool>(item);
		}
	}
}
