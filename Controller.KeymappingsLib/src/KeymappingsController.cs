/*
 * Exposes keymapping operations as Web API actions on top of the base advanced-feature controller.
 * The getall, getbydevicehandle and putbyfeature actions hand off to base helpers, with type
 * arguments that must match the result type of the command the factory builds. Every POST action
 * follows one path: check the input, cast the injected factory to KeymappingsCommandFactory, build
 * a command, pass it to the configurator manager, then map the command's Error and Result to an
 * HTTP reply. Success is decided only by Error being empty after execution. Any failure before
 * that point is turned into a 500 response by two catch blocks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.KeymappingsLib;
using Controller.BaseController;

namespace Controller.KeymappingsLib
{
    /// <summary>
    /// Controller for handling Keymappings.
    /// </summary>
    public class KeymappingsController : BaseAdvancedFeatureController<KeymappingsCommandFactory>
    {
        /// <summary>
        /// Initializes a new instance of the KeymappingsController class.
        /// </summary>
        /// <param name="logger">Textlogger to capture output messages.</param>
        /// <param name="manager">Configurator manager instance.</param>
        /// <param name="factory">Command factory to be used by the controller.</param>
        public KeymappingsController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<KeymappingsCommandFactory> factory)
        : base(logger, manager, factory)
        {
        }

        /// <summary>
        /// GetAll Active Keymappings.
        /// http://localhost/api/mivotec/keymappings/getall
        /// </summary>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            // The type arguments must equal the interface GetAllActiveKeymappingsCommand
            // implements (Keymappings, List<Keymappings>), because the factory converts with an as
            // cast; a mismatch there yields null instead of a command.
            return DoGetAll<Keymappings, List<Keymappings>>();
        }

        /// <summary>
        /// Get keymappings.
        /// http://localhost/api/mivotec/keymappings/getbydevicehandle?handle=2117185573536
        /// </summary>
        /// <param name="handle">The device identifier.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The handle from the query string is turned into a Device by the manager, and the
            // result is passed on as is, with no null check in this action.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<Keymappings, Keymappings>(device);
        }

        /// <summary>
        /// Puts the state of the keymappings for a specific device.
        /// http://localhost/api/mivotec/keymappings/putbyfeature
        /// </summary>
        /// <param name="item">Keymappings mappings.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]Keymappings item)
        {
            // A bool result is used because PutActiveKeymappingsCommand is declared with bool as
            // its result type; a different TResult would make the factory's as cast return null.
            return DoPutByFeature<Keymappings, bool>(item);
        }

        /// <summary>
        /// Posts a switchactivekeymap command to the host.
        /// http://localhost/api/mivotec/keymappings/switchactivekeymap
        /// Request Body:
        /// {
        ///    "device":{"handle":2196978390816},
        ///    "count":4,
        ///    "active":0,
        ///    "map": [
        ///     {
        ///         "name":"Keymap0",
        ///         "slot":0,
        ///         "guid":"14ba2496-f741-4cef-9eb8-423ed234e8b8",
        ///         "active":true,
        ///         "primary":true,
        ///         "keys":[
        ///         {
        ///             "id":277,
        ///             "code":0
        ///         },
        ///         {
        ///             "id":272,
        ///             "code":0
        ///         },
        ///         {
        ///             "id":0,
        ///             "code":0
        ///         }]
        ///     }]}
        /// </summary>
        /// <param name="item">The keymappings.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("switchactivekeymap")]
        public IHttpActionResult PostSwitchActiveKeymap([FromBody]Keymappings item)
        {
            // Declared outside the try and set to null so the compiler treats it as assigned when
            // Error and Result are read after the try block.
            IConfiguratorCommand<Keymappings, bool> command = null;
            _logger.Info("Received switchactivekeymap command from client.");
            try
            {
                if (item != null)
                {
                    // The injected factory is typed by its interface; the cast reaches the
                    // keymap-specific builder methods, and a factory of another concrete type
                    // gives null, which leads to the throw in the else branch.
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // The factory returns the new command through an as cast, so this is null
                        // if the requested type arguments do not match the command's declared
                        // interface.
                        command = factory.SwitchActiveKeymapCommand<Keymappings, bool, Keymappings>(item);
                        if (command != null)
                        {
                            // The command keeps its outcome in its own Error and Result
                            // properties, which the code after the try block reads.
                            _manager.ExecuteCommand<Keymappings, bool>(command);
                        }
                        else
                        {
                            // Deliberately thrown so the first catch block sends this message to
                            // the client as a 500 body.
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    // Example: a request with an empty body binds item to null, and the client
                    // gets status 500 with the text "Keymappings instance is null.".
                    throw new NullReferenceException("Keymappings instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                // NullReferenceException is caught before Exception so its message reaches the
                // client. Any other exception yields a bare 500 with no body, and a
                // NullReferenceException raised inside the manager also lands here.
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            // Only reached when a command was built and run, so command is not null here. The test
            // looks at Error, not Result, so a command that sets no Error counts as success even
            // if Result is still default.
            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed switchactivekeymap command.");
                // For bool commands the success body is true; for keymap commands it is the
                // Keymapping the command returns.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Posts a addkeymap command to the host.
        /// http://localhost/api/mivotec/keymappings/addkeymap
        /// </summary>
        /// <param name="device">The device to add the features to.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("addkeymap")]
        public IHttpActionResult PostAddKeymap([FromBody]Device device)
        {
            // The body carries only the device; AddKeymapCommand creates its own empty Keymapping,
            // which the resolver fills through a ref parameter.
            IConfiguratorCommand<Keymappings, Keymapping> command = null;
            _logger.Info("Received addkeymap command from client.");
            try
            {
                if (device != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // Overload choice depends on the arguments: (device) builds
                        // AddKeymapCommand, while (slot, device) builds AddKeymapToSlotCommand.
                        command = factory.AddKeymapCommand<Keymappings, Keymapping>(device);
                        if (command != null)
                        {
                            _manager.ExecuteCommand<Keymappings, Keymapping>(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed addkeymap command.");
                // Result is the Keymapping the resolver wrote back, so the client receives the new
                // keymap as the resolver defined it.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Posts a addkeymaptoslot command to the host.
        /// http://localhost/api/mivotec/keymappings/addkeymaptoslot?slot=2
        /// </summary>
        /// <param name="slot">The slot to add the keymap to.</param>
        /// <param name="device">The device to add the features to.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("addkeymaptoslot")]
        public IHttpActionResult PostAddKeymapToSlot(int slot, [FromBody]Device device)
        {
            // The slot comes from the query string and the device from the body, as in
            // addkeymaptoslot?slot=2.
            IConfiguratorCommand<Keymappings, Keymapping> command = null;
            _logger.Info("Received addkeymaptoslot command from client.");
            try
            {
                if (device != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // The slot is stored in the new Keymapping's Slot before the resolver
                        // runs; neither this action nor the command checks its range. For example,
                        // slot=2 gives a Keymapping with Slot 2.
                        command = factory.AddKeymapCommand<Keymappings, Keymapping>(slot, device);
                        if (command != null)
                        {
                            _manager.ExecuteCommand<Keymappings, Keymapping>(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed addkeymaptoslot command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Posts a deletekeymap command to the host.
        /// http://localhost/api/mivotec/keymappings/deletekeymap?handle=2117185573536&guid=14ba2496-f741-4cef-9eb8-423ed234e8b8
        /// </summary>
        /// <param name="handle">The device unique identifier.</param>
        /// <param name="guid">The guid to be deleted.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("deletekeymap")]
        public IHttpActionResult PostDeleteKeymap(long handle, Guid guid)
        {
            // The lookup runs before the try block, so an exception thrown by FindDevice is not
            // converted by the catch blocks below.
            Device device = _manager.FindDevice(handle);
            IConfiguratorCommand<Keymappings, bool> command = null;
            _logger.Info("Received deletekeymap command from client.");
            try
            {
                // A null result from the handle lookup is reported as a 500 with the message
                // "device instance is null.".
                if (device != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // The guid chooses which keymap to delete; on failure the command's Error
                        // names the device, not the guid.
                        command = factory.DeleteKeymapCommand<Keymappings, bool>(device, guid);
                        if (command != null)
                        {
                            _manager.ExecuteCommand<Keymappings, bool>(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed deletekeymap command.");
                // The body is true, since DeleteKeymapCommand sets Result to true only when the
                // resolver reports success.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Posts a renamekeymap command to the host.
        /// http://localhost/api/mivotec/keymappings/renamekeymap?handle=2117185573536
        /// </summary>
        /// <param name="handle">The device unique identifier.</param>
        /// <param name="item">Keymapping to be renamed.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("renamekeymap")]
        public IHttpActionResult PostRenameKeymap(long handle, [FromBody]Keymapping item)
        {
            // Only the body is checked in this action; a null device still reaches
            // RenameKeymapCommand, whose CanExecute returns false when its device is null.
            Device device = _manager.FindDevice(handle);
            IConfiguratorCommand<Keymappings, bool> command = null;
            _logger.Info("Received renamekeymap command from client.");
            try
            {
                if (item != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // The Keymapping from the body is passed unchanged to the resolver's
                        // RenameKeymap, so it must carry both the keymap's identity and the name
                        // to apply.
                        command = factory.RenameKeymapCommand<Keymappings, bool>(device, item);
                        if (command != null)
                        {
                            _manager.ExecuteCommand<Keymappings, bool>(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Keymapping instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed renamekeymap command.");
                // Result is true only after RenameKeymap returned true; otherwise Error holds a
                // message naming the keymap.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Posts a duplicatekeymap command to the host.
        /// http://localhost/api/mivotec/keymappings/duplicatekeymap?handle=2117185573536
        /// </summary>
        /// <param name="handle">The device unique identifier.</param>
        /// <param name="item">Keymapping to be duplicated.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("duplicatekeymap")]
        public IHttpActionResult PostDuplicateKeymap(long handle, [FromBody]Keymapping item)
        {
            // As with rename, the handle lookup is not null-checked here; only the Keymapping body
            // is.
            Device device = _manager.FindDevice(handle);
            IConfiguratorCommand<Keymappings, Keymapping> command = null;
            _logger.Info("Received duplicatefeature command from client.");
            try
            {
                if (item != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // DuplicateKeymapCommand passes the keymap by ref, so the Result returned
                        // below is the object as the resolver left it after duplication.
                        command = factory.DuplicateKeymapCommand<Keymappings, Keymapping>(device, item);
                        if (command != null)
                        {
                            _manager.ExecuteCommand<Keymappings, Keymapping>(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("keymappingsCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Keymapping instance is null.");
                }
            }
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed duplicatefeature command.");
                // The response body is the Keymapping the resolver handed back through the ref
                // parameter.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Gets Keymappings by device.
        /// http://localhost/api/mivotec/keymappings/getbyfeature
        /// </summary>
        /// <param name="item">The keymappings holding the device.</param>
        /// <returns>A Web.Http.IHttpActionResult object.</returns>
        [ActionName("getbyfeature")]
        public IHttpActionResult PostGetKeymappings([FromBody]Keymappings item)
        {
            // The body's Keymappings both selects the device and is the object the resolver fills.
            IConfiguratorCommand<Keymappings, Keymappings> command = null;
            _logger.Info("Received getbyfeature command from client.");
            try
            {
                if (item != null)
                {
                    var factory = _factory as KeymappingsCommandFactory;
                    if (factory != null)
                    {
                        // The three type arguments are feature, result and parameter; the
                        // parameter reaches GetKeymappingsCommand through an as Keymappings cast.
                        command = factory.GetKeymappingsCommand<Keymappings, Keymappings, Keymappings>(item);
                        if (command != null)
                        {
                            // GetKeymappingsCommand matches the configurator by comparing its
                            // device's Product_ID with item.Device.Product_ID, not by device
                            // handle.
                            _manager.ExecuteCommand<Keymappings, Keymappings>(command);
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
            catch (NullReferenceException nullReferenceException)
            {
                _logger.Error(nullReferenceException.Message);
                return Content(HttpStatusCode.InternalServerError, nullReferenceException.Message);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                return InternalServerError();
            }

            // On failure GetKeymappingsCommand sets Result to null together with Error, so the
            // client gets only the error text, never a partial mapping.
            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getbyfeature command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }
    }
}
