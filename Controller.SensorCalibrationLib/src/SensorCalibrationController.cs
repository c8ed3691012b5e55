/*
 * Serves the sensor calibration HTTP actions for a device addressed by a numeric handle. The get
 * and put actions defer to the base controller's helpers. Each custom action resolves the device
 * through the configurator manager, obtains a command from the factory and runs it through the
 * manager, then maps the command's Error and Result onto the response. Missing inputs throw
 * NullReferenceException inside the try, and that message is returned with status 500; any other
 * exception returns a bare 500. An empty Error yields 200 with Result; otherwise the Error text is
 * returned with 500.
 */
using System;
using System.Net;
using System.Web.Http;

using Common.Configurator;
using Common.Internal;

using Contract.Common;
using Contract.SensorCalibrationLib;

using Controller.BaseController;

namespace Controller.SensorCalibrationLib
{
   /// <summary>
   /// The generic argument ties the base controller to this factory type, matching the
   /// ICommandFactory registration in the package.
   /// </summary>
   public class SensorCalibrationController : BaseAdvancedFeatureController<SensorCalibrationCommandFactory>
    {
        /// <summary>
        /// Only forwards dependencies; the _manager, _factory and _logger used below come from the
        /// base controller.
        /// </summary>
        public SensorCalibrationController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<SensorCalibrationCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // Whatever FindDevice returns, null included, goes straight to the base helper; this
            // action does no null check of its own.
            var device = _manager.FindDevice(handle);
            var result = DoGetByDevice<SensorCalibration, SensorCalibration>(device);
            return result;
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] SensorCalibration item)
        {
            // The body is bound to item and handed on; the bool result type must match
            // PutActiveSensorCalibrationCommand's for the factory cast to succeed.
            var result = DoPutByFeature<SensorCalibration, bool>(item);
            return result;
        }

        #region Custom

        /// <summary>
        /// Surface is a complex type with no binding attribute, so Web API's default binding reads
        /// it from the request body.
        /// </summary>
        [ActionName("startcalibration")]
        public IHttpActionResult StartCalibration(long handle, Surface surface)
        {
            var device = _manager.FindDevice(handle);
            // Declared outside the try so the code after the catch blocks can read Error and
            // Result. It is non-null there, because every path that would leave it null throws and
            // returns early.
            IConfiguratorCommand<SensorCalibration,bool> command = null;
            _logger.Info("Received startcalibration command from client.");

            try
            {
                if (device != null)
                {
                    // The injected factory is typed through the interface, so it is cast to reach
                    // the custom creator methods; any other implementation leads to the throw
                    // below.
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        // A null surface is not rejected here; the command itself turns it into an
                        // Error.
                        command = customFactory.StartSensorCalibrationCommand<SensorCalibration, bool>(device, surface);
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("device instance is null.");

            }
            catch (NullReferenceException ex)
            {
                // These messages come from the throws above and are returned to the client as the
                // response body with status 500.
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception from the try block is logged, but the client gets a 500
                // without its message.
                _logger.Error(ex.Message);                
                return InternalServerError();
            }

            // Success is judged by Error being empty, not by Result; a command that ran but left
            // Error null still returns 200 with its Result.
            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed startcalibration command.");
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            // Errors reported by the command are returned verbatim with status 500.
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        [ActionName("stopcalibration")]
        public IHttpActionResult StopCalibration(long handle)
        {
            // Same flow as StartCalibration, except that the command needs only the device.
            var device = _manager.FindDevice(handle);
            IConfiguratorCommand<SensorCalibration, bool> command = null;
            _logger.Info("Received stopcalibration command from client.");

            try
            {
                if (device != null)
                {
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        command = customFactory.StopSensorCalibrationCommand<SensorCalibration, bool>(device);
                        if (command != null)
                        {
                            // ExecuteCommand runs only after the device, factory and command are
                            // all non-null, so every earlier failure skips the manager entirely.
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("device instance is null.");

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

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed stop calibration command.");
                // For stop, Result is true when the resolver's StopCalibration returned true.
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        /// <summary>
        /// The surface comes from the body via FromBody and must be non-null, or the action answers
        /// 500 with "surface instance is null."
        /// </summary>
        [ActionName("renamesurface")]
        public IHttpActionResult PostRenameMouseMat(long handle, [FromBody] Surface surface)
        {
            // Only surface is null-checked in this action; a null device is passed on to
            // RenameSurfaceCommand, whose CanExecute rejects it.
            var device = _manager.FindDevice(handle);
            IConfiguratorCommand<SensorCalibration, bool> command = null;
            _logger.Info("Received startcalibration command from client.");

            try
            {
                if (surface != null)
                {
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        command = customFactory.RenameSurfaceCommand<SensorCalibration, bool>(device, surface);
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("surface instance is null.");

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

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed startcalibration command.");
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }


        [ActionName("deletesurface")]
        public IHttpActionResult PostDeleteSurface(long handle, Guid guid)
        {
            // The Guid is bound from the URI. Guid.Empty is not rejected here and goes straight to
            // the delete command.
            var device = _manager.FindDevice(handle);
            IConfiguratorCommand<SensorCalibration, bool> command = null;
            _logger.Info("Received deletemousemat command from client.");

            try
            {
                if (device != null)
                {
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        // The bool result type matches DeleteSurfaceCommand, so the cast in the
                        // factory succeeds.
                        command = customFactory.DeleteSurfaceCommand<SensorCalibration, bool>(device, guid);
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("device instance is null.");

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

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed startcalibration command.");
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        [ActionName("addsurface")]
        public IHttpActionResult PostAddSurface(long handle, Surface surface)
        {
            // As with startcalibration, the Surface is read from the body and may reach the
            // command as null.
            var device = _manager.FindDevice(handle);
            // Typed with a Surface result so the factory's cast succeeds. Declaring bool here
            // would make the factory return null and end in the "Failed to create" response.
            IConfiguratorCommand<SensorCalibration, Surface> command = null;
            _logger.Info("Received addsurface command from client.");

            try
            {
                if (device != null)
                {
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        command = customFactory.AddSurfaceCommand<SensorCalibration, Surface>(device, surface);
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("device instance is null.");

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

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed startcalibration command.");
                // Result is the Surface as AddSurface left it through its ref parameter.
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        [ActionName("getsurface")]
        public IHttpActionResult PostGetSurface(long handle, Guid guid)
        {
            // Looks a surface up by Guid on the resolved device; on success the response body is
            // the Surface the resolver filled in.
            var device = _manager.FindDevice(handle);
            IConfiguratorCommand<SensorCalibration, Surface> command = null;
            _logger.Info("Received getsurface command from client.");

            try
            {
                if (device != null)
                {
                    var customFactory = _factory as SensorCalibrationCommandFactory;
                    if (customFactory != null)
                    {
                        // The Surface result type matches GetSurfaceCommand; any other type
                        // argument would give null here.
                        command = customFactory.GetSurfaceCommand<SensorCalibration, Surface>(device, guid);
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                    }
                    else throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                }
                else throw new NullReferenceException("device instance is null.");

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

            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getsurface command.");
                // Result is the resolver-filled Surface; a failed lookup skips this branch, where
                // Result would have been null.
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        #endregion



    }
}
