using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;
using Contract.PowerManagementLib;
using Controller.BaseController;

namespace Controller.PowerManagementLib
{
    public class PowerManagementController : BaseAdvancedFeatureController<PowerManagementCommandFactory>
    {
        public PowerManagementController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<PowerManagementCommandFactory> factory) :
            base(logger, manager, factory)
        {
        }

        /// <summary>
        /// Gets the active powermanagement by device handle.
        /// </summary>
        /// <param name="handle">The device handle.</param>
        /// <returns>An HTTP result containing the powermanagement, if found.</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // FindDevice may return null; DoGetByDevice receives it unchanged.
            var device = _manager.FindDevice(handle);
            return DoGetByDevice<PowerManagement, PowerManagement>(device);
        }

        /// <summary>
        /// Sets (adds or replaces) the powermanagement information for a device.
        /// </summary>
        /// <param name="item">The powermanagement information.</param>
        /// <returns>An HTTP result indicating the success or failure of the operation.</returns>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] PowerManagement item)
        {
            return DoPutByFeature<PowerManagement, bool>(item);
        }

        /// <summary>
        /// Gets the power state by device handle.
        /// </summary>
        /// <param name="handle">The device handle.</param>
        /// <returns>An HTTP result containing the power state, if found.</returns>
        [ActionName("getpowerstate")]
        public IHttpActionResult GetPowerState(long handle)
        {
            var device = _manager.FindDevice(handle);
            IConfiguratorCommand<PowerManagement, bool> command = null;

            _logger.Info("Received getpowerstate command from client.");

            try
            {
                if (device != null)
                {
                    // GetPowerState lives only on the concrete factory, so the injected interface
                    // is cast back; a different implementation lands in the null branch below.
                    var powerManagementFactory = _factory as PowerManagementCommandFactory;
                    if (powerManagementFactory != null)
                    {
                        command = powerManagementFactory.GetPowerState<PowerManagement, bool>(device);
                        if (command != null)
                            _manager.ExecuteCommand(command);
                        else
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else
                        throw new NullReferenceException("powerManagementFactory instance is null.");
                }
                else
                    throw new NullReferenceException("device instance is null.");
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

            // Reached only when the command was executed, so command is non-null here; an empty or
            // null Error means success.
            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getpowerstate command.");
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }
    }
}
