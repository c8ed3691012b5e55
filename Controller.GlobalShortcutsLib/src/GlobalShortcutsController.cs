/*
 * Exposes Web API actions that add, delete, edit and list global shortcuts by handing each request
 * to an injected manager. Every action follows one shape: log receipt, call the manager inside a
 * try, turn a NullReferenceException into a 500 response carrying its message and any other
 * exception into a bare 500, then log the outcome and return 200 OK. The write actions return the
 * manager's boolean, while the get action returns the collection it filled. The logger and manager
 * are set once in the constructor and shared by all actions.
 */
using Common.GlobalShortcutsLib;
using Common.Internal;
using Contract.GlobalShortcutsLib;
using System;
using System.Web.Http;

namespace Controller.GlobalShortcutsLib
{
    /// <summary>
    /// Repesents a Global Shortcuts controller.
    /// </summary>
    public class GlobalShortcutsController : ApiController
    {
        private readonly ITextLogger _logger = null;
        private readonly IGlobalShortcutsManager _manager = null;

        /// <summary>
        /// Neither argument is checked here, so both must be non-null: each action's first log call
        /// sits outside its try block.
        /// </summary>
        public GlobalShortcutsController(ITextLogger logger, IGlobalShortcutsManager manager)
        {
            this._logger = logger;
            this._manager = manager;
        }

        /// <summary>
        /// The ActionName value, not the method name, is the action segment routing matches on.
        /// </summary>
        [ActionName("addglobalshortcut")]
        public IHttpActionResult PostAddGlobalShortcut([FromBody] GlobalShortcut shortcut)
        {
            _logger.Info("Received addglobalshortcut command from client.");
            bool result = false;

            try
            {
                // A missing or unparsable request body binds as null and takes the throw below,
                // ending in a 500 with the message text.
                if (shortcut != null)
                {
                    result = this._manager.Add(shortcut);
                }
                else
                {
                    throw new NullReferenceException("GlobalShortcut instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // This branch also catches a NullReferenceException thrown from inside the
                // manager, and sends its message to the client.
                _logger.Error(ex.Message);
                return Content(System.Net.HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                // Other exceptions give a 500 with no body, so their message reaches only the log.
                return InternalServerError();
            }

            _logger.Info(string.Format("Finished executing addglobalshortcut command from client. {0}", result ? "Success" : "Failed"));

            // A false result from the manager still yields 200 OK, so clients must read the
            // boolean body to detect failure.
            return Ok(result);
        }

        [ActionName("deleteglobalshortcut")]
        public IHttpActionResult DeleteGlobalShortcut(Guid id)
        {
            _logger.Info("Received deleteglobalshortcut command from client.");
            bool result = false;

            try
            {
                // Only Guid is set on this object, so the manager's Delete receives nothing but
                // the identifier from the route or query.
                GlobalShortcut shortcut = new GlobalShortcut() { Guid = id };

                if (shortcut != null)
                {
                    result = this._manager.Delete(shortcut);
                }
                else
                {
                    throw new NullReferenceException("GlobalShortcut instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(System.Net.HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            _logger.Info(string.Format("Finished executing deleteglobalshortcut command from client. {0}", result ? "Success" : "Failed"));

            return Ok(result);
        }

        [ActionName("editglobalshortcut")]
        public IHttpActionResult PostEditGlobalShortcut(Guid id, [FromBody] GlobalShortcut shortcut)
        {
            _logger.Info("Received editglobalshortcut command from client.");
            bool result = false;

            try
            {
                if (shortcut != null)
                {
                    // The id argument is passed apart from the body, and this action never
                    // compares it with the body's own Guid.
                    result = this._manager.Update(id, shortcut);
                }
                else
                {
                    throw new NullReferenceException("GlobalShortcut instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(System.Net.HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            _logger.Info(string.Format("Finished executing editglobalshortcut command from client. {0}", result ? "Success" : "Failed"));

            return Ok(result);
        }

        [ActionName("get")]
        public IHttpActionResult Get()
        {
            _logger.Info("Received get command from client.");
            bool result = false;
            // The collection is created before the call because the manager receives it by ref and
            // may fill or replace it.
            GlobalShortcuts shortcuts = new GlobalShortcuts();

            try
            {
                if (shortcuts != null)
                {
                    result = this._manager.Get(ref shortcuts);
                }
                else
                {
                    throw new NullReferenceException("GlobalShortcuts instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(System.Net.HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return InternalServerError();
            }

            _logger.Info(string.Format("Finished executing get command from client. {0}", result ? "Success" : "Failed"));

            // The collection is returned with 200 OK even when the manager reports failure, so
            // that failure shows only in the log.
            return Ok(shortcuts);
        }
    }
}
