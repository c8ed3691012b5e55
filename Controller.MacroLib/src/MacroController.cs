/*
 * Exposes the macro operations as Web API actions, most of which follow one pattern: check the
 * request body, ask the factory for a command, run it through the manager, and then turn the
 * command's Error into the response. An empty Error gives 200 with the command's Result, and a
 * non-empty Error gives 500 with the Error text as the body. A NullReferenceException, whether
 * thrown by an action's own checks or from inside the call, also gives 500 with its message, while
 * any other exception gives a bare 500. The delete actions also notify the mappings checker when
 * something was removed, and the device query skips commands altogether.
 */
using System;
using System.Web.Http;
using System.Net;
using System.Collections.Generic;
using Contract.MacroLib;
using Contract.Common;
using Common.MacroLib;
using Common.Internal;
using Common.MappingsLib;

namespace Controller.MacroLib
{
    public class MacroController : ApiController
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Runs each command; the controller only reads Result and Error back after ExecuteCommand
        /// returns.
        /// </summary>
        private readonly IMacroManager _manager;
        /// <summary>
        /// Supplies a fresh command per request, so the Result and Error read after execution
        /// belong to that request alone.
        /// </summary>
        private readonly IMacroCommandFactory _factory;
        /// <summary>
        /// May be null: it is used only through the ?. operator, after a successful delete or
        /// delete-all.
        /// </summary>
        private readonly IMappingsChecker _checker;

        public MacroController(ITextLogger logger, IMappingsChecker checker, IMacroManager manager, IMacroCommandFactory factory)
        {
            _logger = logger;
            _checker = checker;
            _manager = manager;
            _factory = factory;
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            _logger.Info("Received macro-getall command from client.");

            // Declared outside the try so the checks after it can read it. Any path that leaves
            // the try without returning has assigned a non-null command.
            IMacroCommand<List<Macro>> command = null;
            try {
                command = _factory.GetAllCommand();
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    // Turning a null factory result into a NullReferenceException routes it to the
                    // first catch, so the client gets the message text rather than a bare 500.
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }
            }
            catch (NullReferenceException ex)
            {
                // This catch must stay ahead of the general one, because C# rejects a catch clause
                // placed after another that already catches a base type.
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                // Other exceptions are logged, but their message is not sent; the client sees a
                // 500 with no body.
                return InternalServerError();
            }

            // Success is judged only by Error, where null or empty means success; Result is not
            // consulted for this choice.
            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-getall command.");
                // Ok serialises command.Result, a list of Macro, as the 200 body.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Same flow as GetAll, but it uses the command from GetAllNameIdCommand; its Result is
        /// also a list of Macro.
        /// </summary>
        [ActionName("getall_name_id")]
        public IHttpActionResult GetAllNameId()
        {
            _logger.Info("Received macro-getall_name_id command from client.");

            IMacroCommand<List<Macro>> command = null;
            try
            {
                command = _factory.GetAllNameIdCommand();
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    // Same null-command guard as in GetAll, giving a 500 with this message as the
                    // body.
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-getall_name_id command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// The Guid has no [FromBody], so Web API binds it from the URI and passes it unchanged to
        /// the factory; no empty-Guid check is made here.
        /// </summary>
        [ActionName("get_by_id")]
        public IHttpActionResult Get(Guid guid)
        {
            _logger.Info("Received macro-get_by_id command from client.");

            IMacroCommand<Macro> command = null;
            try
            {
                command = _factory.GetCommand(guid);
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-get_by_id command.");
                // The body is the Macro the command produced for that guid.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// The set action updates an existing macro: the factory's PutCommand builds an
        /// UpdateMacroCommand.
        /// </summary>
        [ActionName("set")]
        public IHttpActionResult Put([FromBody]Macro item)
        {
            _logger.Info("Received macro-set command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // A null item is rejected before any command is built, producing a 500 whose body
                // is "Macro instance is null."
                if (item != null)
                {
                    command = _factory.PutCommand(item);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            // Reached only with a non-null command: both null cases threw inside the try and
            // returned from a catch.
            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-set command.");
                // If the command's Execute ran, an empty Error means Set returned true, so the
                // body is true. A command left unexecuted would still have an empty Error and
                // answer 200 with false.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("rename")]
        public IHttpActionResult PostRename([FromBody]Macro item)
        {
            _logger.Info("Received macro-rename command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                if (item != null)
                {
                    // Builds a RenameMacroCommand, which hands the whole macro to the resolver's
                    // Rename.
                    command = _factory.RenameCommand(item);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-rename command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                // Example: a failed rename of macro "A" answers 500 with the body "Rename failed
                // for A."
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("delete")]
        public IHttpActionResult PostDelete([FromBody]Macro item)
        {
            _logger.Info("Received macro-delete command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                if (item != null)
                {
                    command = _factory.DeleteCommand(item);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }

                    // command is non-null here because a null command threw just above. Result is
                    // read inside the try and before the Error check below, so the mappings
                    // checker is told only when the resolver actually deleted. An exception from
                    // that notification still gets the catches' 500 handling.
                    if (command.Result)
                      _checker?.MappingSettingsUpdated(0);
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-delete command.");
                // The body is true only when the resolver's Delete succeeded; a failure answers
                // 500 with "Delete failed for" followed by the macro's name.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("deleteall")]
        public IHttpActionResult DeleteAll()
        {
            _logger.Info("Received macro-deleteall command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // Takes no body, so there is no input check; the only guard is against a null
                // command from the factory.
                command = _factory.DeleteAllCommand();
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }

                // Same notification as in PostDelete: it happens only after a successful
                // delete-all and only when a checker was injected.
                if (command.Result)
                  _checker?.MappingSettingsUpdated(0);
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-deleteall command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                // Example: a null resolver inside the command surfaces here as a 500 with the body
                // "Resolver is null".
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("add")]
        public IHttpActionResult Post([FromBody]Macro item)
        {
            _logger.Info("Received macro-add command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                if (item != null)
                {
                    // The add action uses PostCommand, which the factory maps to
                    // AddNewMacroCommand.
                    command = _factory.PostCommand(item);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-add command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("import")]
        public IHttpActionResult PostImport([FromBody]string path)
        {
            _logger.Info("Received macro-import command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // Only the empty string is rejected here. A null path is not equal to
                // String.Empty, so it passes on to the factory and then to the command.
                if (path != String.Empty)
                {
                    command = _factory.ImportCommand(path);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    // An empty path is answered with a 500 whose body is this message.
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-import command.");
                // The body is true when ImportMacro returned a non-null value; the imported macro
                // itself is not sent back.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("importsynapse2macro")]
        public IHttpActionResult PostImportSynapse2Macro([FromBody]string path)
        {
            _logger.Info("Received Synapse 2 macro-import command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // Same empty-string check as PostImport; a null path is let through in the same
                // way.
                if (path != String.Empty)
                {
                    command = _factory.ImportSynapse2MacroCommand(path);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed Synapse 2 macro-import command.");
                // true here means the Synapse 2 import produced at least one macro. An empty
                // import sets Error and answers 500 with "Import failed for" followed by the path.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("export")]
        public IHttpActionResult PostExport(Guid guid, [FromBody]string path)
        {
            _logger.Info("Received macro-export command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // Only the path is checked; the guid reaches the command as bound.
                if (path != String.Empty)
                {
                    command = _factory.ExportCommand(guid, path);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("Macro instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macro-export command.");
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                // Example: if the resolver cannot export to path p, the body is "Export failed for
                // p."
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("setmacroshortcut")]
        public IHttpActionResult PutMacroShortcut([FromBody]MacroShortcut item)
        {
            _logger.Info("Received macroshortcut-set command from client.");

            IMacroCommand<bool> command = null;
            try
            {
                // A null shortcut is rejected with a message that names MacroShortcut, before any
                // command is built.
                if (item != null)
                {
                    command = _factory.PutMacroShortcutCommand(item);
                    if (command != null)
                    {
                        _manager.ExecuteCommand(command);
                    }
                    else
                    {
                        throw new NullReferenceException("Failed to create IMacroCommand interface.");
                    }
                }
                else
                {
                    throw new NullReferenceException("MacroShortcut instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed macroshortcut-set command.");
                // The body is true only when SetMacroShortcut returned true; otherwise the 500
                // body is "SetMacroShortcut returned false".
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("getmacroshortcut")]
        public IHttpActionResult GetMacroShortcut()
        {
            _logger.Info("Received getmacroshortcut-get command from client.");

            IMacroCommand<MacroShortcut> command = null;
            try
            {
                // Takes no input: the command brings its own shortcut instance, which the resolver
                // fills.
                command = _factory.GetMacroShortcutCommand();
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getmacroshortcut-get command.");
                // The body is the shortcut the resolver filled in through its ref parameter.
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        [ActionName("getnewname")]
        public IHttpActionResult GetNewName()
        {
            _logger.Info("Received getnewname-get command from client.");

            IMacroCommand<string> command = null;
            try
            {
                // Takes no input; the name is produced entirely by the resolver.
                command = _factory.GetNewNameCommand();
                if (command != null)
                {
                    _manager.ExecuteCommand(command);
                }
                else
                {
                    throw new NullReferenceException("Failed to create IMacroCommand interface.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            if (String.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getnewname-get command.");
                // The body is the name string the resolver wrote back. When GetNewName returns
                // false, the client instead gets a 500 with "GetNewName returned false".
                return Ok(command.Result);
            }
            else
            {
                _logger.Error(command.Error);
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }


        [ActionName("isdeviceinotfm")]
        public IHttpActionResult IsDeviceInOFTM([FromBody]Device device)
        {
            _logger.Info("Received isdeviceinotfm-get command from client.");

            // Starts false, but any path that reaches the Ok below has overwritten it with the
            // manager's answer, since a throw returns from a catch first.
            bool isdeviceinotfm = false;
            try
            {
                isdeviceinotfm =_manager.IsDeviceInOFTM(device);
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            _logger.Info("Successfully executed isdeviceinotfm-get command.");
            return Ok(isdeviceinotfm);
        }
    }
}
