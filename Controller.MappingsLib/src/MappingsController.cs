/*
 * Exposes Mappings over Web API. It offers get-all, get by device handle and put, which delegate
 * to the base controller. It also offers getbyfeature, which builds its command through the
 * factory and runs it through the manager. Failures become HTTP 500 responses that carry the
 * command's Error text.
 */
using System;
using System.Net;
using System.Web.Http;
using System.Collections.Generic;
using Common.Configurator;
using Common.Internal;
using Contract.MappingsLib;
using Contract.Common;
using Controller.BaseController;

namespace Controller.MappingsLib
{
	public class MappingsController : BaseAdvancedFeatureController<MappingsCommandFactory>
	{
		public MappingsController(ITextLogger logger, IConfiguratorManager manager,
			ICommandFactory<MappingsCommandFactory> factory)
			: base(logger, manager, factory)
		{ }

		[ActionName("getall")]
		public IHttpActionResult GetAll()
		{
			return DoGetAll<Mappings, List<Mappings>>();
		}

		[ActionName("getbydevicehandle")]
		public IHttpActionResult Get(long handle)
		{
			Device device = _manager.FindDevice(handle);
			return DoGetByDevice<Mappings, Mappings>(device);
		}

		[ActionName("putbyfeature")]
		public IHttpActionResult Put([FromBody]Mappings item)
		{
			return DoPutByFeature<Mappings, bool>(item);
		}
		
		[ActionName("getbyfeature")]
		public IHttpActionResult PostGetMappings([FromBody]Mappings item)
		{
			// Declared outside the try because its Error and Result are read after it. Every path
			// that leaves the try without a command returns from a catch.
			IConfiguratorCommand<Mappings, Mappings> command = null;
			_logger.Info("Received getbyfeature command from client.");
			
			try
			{
				if (item != null)
				{
					// If the injected factory is some other ICommandFactory implementation, the
					// cast yields null and the request gets a 500.
					var mappingsCommandFactory = _factory as MappingsCommandFactory;
					if (mappingsCommandFactory != null)
					{
						command = mappingsCommandFactory.GetMappingsCommand<Mappings, Mappings, Mappings>(item);
						if (command != null)
						{
							_manager.ExecuteCommand(command);
						}
						else
						{
							throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
						}
					}
					else
					{
						throw new NullReferenceException("mappingsCommandFactory instance is null.");
					}
				}
				else
				{
					throw new NullReferenceException("Device instance is null.");
				}
			}
			catch (NullReferenceException nullExc)
			{
				_logger.Error(nullExc.Message);
				return Content(HttpStatusCode.InternalServerError, nullExc.Message);
			}
			catch (Exception exc)
			{
				_logger.Error(exc.Message);
				return InternalServerError();
			}
			
			// The command reports failure only through Error, so an empty Error means success.
			// Result may then be null.
			if (string.IsNullOrEmpty(command.Error))
			{
				_logger.Info("Successfully executed getbyfeature command.");
				return Ok(command.Result);
			}

			_logger.Error(command.Error);
			return Content(HttpStatusCode.InternalServerError, command.Error);
		}
	}
}
