/*
 * Handles an HTTP PUT that applies one mapping state to both the mapping and the key-mapping
 * features of the managed configurators. The same request body object goes into two commands,
 * which the configurator manager runs one after the other. Their results are combined into a
 * single boolean reply.
 */
using System;
using System.Linq;
using System.Net;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.KeymappingsLib;
using Contract.MappingsLib;
using Contract.MappingStateLib;
using Controller.MappingStateLib.Commands;

namespace Controller.MappingStateLib
{
    public class MappingStateController : ApiController
    {
        private readonly ITextLogger _logger;

        private readonly IConfiguratorManager _manager;

        public MappingStateController(ITextLogger logger, IConfiguratorManager manager)
        {
            _logger = logger;
            _manager = manager;
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]MappingState item)
        {
            // Reaches Ok only when the try block completes, so by then it holds the combined
            // value.
            var result = false;
            try
            {
                //Execute command 
                IConfiguratorCommand<Mappings, bool> mappingCommand = new PutMappingStateCommand(_logger ,item);
                _manager.ExecuteCommand(mappingCommand);

                //Execute command 
                IConfiguratorCommand<Keymappings, bool> keymappingCommand = new PutKeyMappingStateCommand(_logger ,item);
                _manager.ExecuteCommand(keymappingCommand);
                // True only when neither command threw and each command reports success. A
                // feature that no unit with devices has is skipped, not failed.
                result = (mappingCommand.Result || !HasDevicesWith(Mappings._id))
                         && (keymappingCommand.Result || !HasDevicesWith(Keymappings._id));
            }
            catch (NullReferenceException null_ex)
            {
                // This catch must stay ahead of the general one. It puts the exception message in
                // the 500 body, while other errors return an empty 500.
                _logger.Error(null_ex.Message);
                return Content(HttpStatusCode.InternalServerError, null_ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }
            return Ok(result);
        }

        private bool HasDevicesWith(Guid feature)
        {
            // A command that visits no device keeps its Result false, so this check lets such a
            // feature count as skipped.
            return _manager.Configurators.Any(c => c.HasFeature(feature) && c.Devices.Any());
        }
    }
}
