/*
 * Exposes the screen refresh rate feature as Web API actions that turn requests into commands from
 * the injected factory and run them through the configurator manager. The getall,
 * getbydevicehandle and putbyfeature actions hand off to the base controller's shared helpers. The
 * getbyfeature action builds and executes its command itself and maps the outcome to an HTTP
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.System.ScreenRefreshRateLib;
using Controller.BaseController;

namespace Controller.System.ScreenRefreshRateLib
{
    public class ScreenRefreshRateController : BaseAdvancedFeatureController<ScreenRefreshRateCommandFactory>
    {
        public ScreenRefreshRateController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<ScreenRefreshRateCommandFactory> factory) :
            base(logger, manager, factory)
        {
        }

        /// <summary>
        /// Gets all active Screen Refresh Rates from the currently connected devices.
        /// </summary>
        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<ScreenRefreshRate, List<ScreenRefreshRate>>();
        }

        /// <summary>
        /// Gets the active Screen Refresh Rate from the given Device Handle.
        /// </summary>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The handle is resolved to a Device here, and the result, found or not, goes straight
            // to the base helper.
            Device device = _manager.FindDevice(handle);
            return DoGetByDevice<ScreenRefreshRate, ScreenRefreshRate>(device);
        }
        
        /// <summary>
        /// Instructs the given device to set the specified Screen Refresh Rate.
        /// </summary>
        /// <returns>True if the screen refresh rate change is made or false if a mode change is required.</returns>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] ScreenRefreshRate item)
        {
            return DoPutByFeature<ScreenRefreshRate, bool>(item);
        }
        
        /// <summary>
        /// Gets the Screen Refresh Rate for the device of the given item.
        /// </summary>
        [ActionName("getbyfeature")]
        public IHttpActionResult PostGetMappings([FromBody] ScreenRefreshRate item)
        {
            // Declared outside the try so the result check after the catch blocks can read it.
            // Every path that would leave it null throws inside the try, so it is non-null by the
            // time that check runs.
            IConfiguratorCommand<ScreenRefreshRate, ScreenRefreshRate> command = null;
            _logger.Info("Received getbyfeature command from client.");
            try
            {
                if (item != null)
                {
                    // The factory is injected as the interface type, so it is cast to the concrete
                    // class to reach GetScreenRefreshRateCommand.
                    ScreenRefreshRateCommandFactory mappingsCommandFactory = _factory as ScreenRefreshRateCommandFactory;
                    if (mappingsCommandFactory != null)
                    {
                        command = mappingsCommandFactory.GetScreenRefreshRateCommand<ScreenRefreshRate, ScreenRefreshRate, ScreenRefreshRate>(item);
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
                    // A null body ends here with a 500 carrying this message, because the
                    // NullReferenceException catch below returns the message as content.
                    throw new NullReferenceException("Device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown while the manager executes the command,
                // is logged and returns a 500 with no body.
                _logger.Error(ex.Message);
                return InternalServerError();
            }
            // The command reports failure only through Error. When its resolver's Get fails, it
            // sets Error and clears Result, so an empty Error means Result holds the rate read
            // back.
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
