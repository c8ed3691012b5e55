/*
 * Web API controller for LED brightness regions. Each action finds a device by handle through the
 * manager, builds LedBrightnessRegion items, gets commands from the factory and runs them through
 * the manager. A command's Error becomes a 500 response, and success becomes 200. Missing objects
 * are raised as NullReferenceException and caught in the same method, so their message goes into
 * the 500 body. Any other exception gives a 500 with no body.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.LedBrightnessRegionLib;
using System.Net;
using Controller.BaseController;
using Contract.Common;

namespace Controller.LedBrightnessRegionLib
{
    public class LedBrightnessRegionController: BaseAdvancedFeatureController<LedBrightnessRegionCommandFactory>
    {
        public LedBrightnessRegionController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<LedBrightnessRegionCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        /// <summary>
        /// Get the active led brightness region
        /// </summary>
        /// <param name="handle">handle of led board</param>
        /// <param name="region">region id</param>
        /// <returns>led brightness region</returns>
        [ActionName("getbydevicehandleandregion")]
        public IHttpActionResult GetLedBrightnessRegion(long handle, uint region)
        {
            // FindDevice may return null, and the check below turns that into a 500 carrying the
            // message.
            var device = _manager.FindDevice(handle);

            IConfiguratorCommand<LedBrightnessRegion, LedBrightnessRegion> command = null;

            _logger.Info("Received getbydevicehandleandregion command from client.");
            try
            {
                if (device != null)
                {
                    if (_factory != null)
                    {
                        // The template carries only Device and RegionId; the command clones it and
                        // the resolver fills in the rest.
                        command = _factory.GetCommand<LedBrightnessRegion, LedBrightnessRegion, LedBrightnessRegion>(new LedBrightnessRegion()
                            { Device = device, RegionId = region });
                        if (command != null)
                        {
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            // A null command here means the factory's cast to this command type
                            // failed.
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("sensorCalibrationCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }

            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                // Exceptions raised on purpose above, or from a null dereference, return 500 with
                // their message as the body.
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                // Any other exception returns a 500 without the exception text.
                return InternalServerError();
            }

            // The command is non-null here, because every path that leaves it null throws into the
            // catch blocks, and those return.
            if (string.IsNullOrEmpty(command.Error))
            {
                _logger.Info("Successfully executed getbydevicehandleandregion command.");
                return Ok(command.Result);
            }

            _logger.Error(command.Error);
            return Content(HttpStatusCode.InternalServerError, command.Error);
        }

        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody]LedBrightnessRegion item)
        {
            // The request body is handed unchanged to the base class's put-by-feature flow, which
            // returns a bool result.
            return DoPutByFeature<LedBrightnessRegion, bool>(item);
        }

        /// <summary>
        /// Put active led brightness regions in a list, which should have same brightness and region
        /// </summary>
        /// <param name="handle">handle of led board</param>
        /// <param name="regions">led brightness regions</param>
        /// <returns>true if success</returns>
        [ActionName("putbyhandleandregionlist")]
        [HttpPut]
        public IHttpActionResult PutLedBrightnessRegions(long handle, List<uint> regions, uint brightness)
        {
            _logger.Info("Successfully executed PutLedBrightnessRegions command.");
            var device = _manager.FindDevice(handle);
            try
            {
                if (device != null)
                {
                    IConfiguratorCommand<LedBrightnessRegion, bool> command = null;
                    // Each region id gets its own put command, run in list order. The first
                    // failing command stops the loop and returns its Error. For regions [1,2,3]
                    // where 2 fails, region 1 stays written and 3 is never sent. An empty list
                    // writes nothing and returns Ok(true). A null list makes foreach throw
                    // NullReferenceException, which becomes a 500 with its message.
                    foreach (var regionId in regions)
                    {
                        LedBrightnessRegion item = new LedBrightnessRegion();
                        item.Device = device;
                        item.Brightness = brightness;
                        item.RegionId = regionId;
                        // Every item is sent with State 1 and the same brightness taken from the
                        // query.
                        item.State = 1;
                        if (item != null)
                        {
                            // Unlike the GET action, _factory is not checked here. If it is null,
                            // the call throws NullReferenceException, which the catch below turns
                            // into a 500 with its message.
                            command = _factory.PutCommand<LedBrightnessRegion, bool, LedBrightnessRegion>(item);
                            if (command != null)
                            {
                                _manager.ExecuteCommand(command);
                                if (string.IsNullOrEmpty(command.Error))
                                {
                                    continue;
                                }

                                _logger.Error(command.Error);
                                return Content(HttpStatusCode.InternalServerError, command.Error);
                            }

                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }

                        throw new NullReferenceException("Feature instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException e)
            {
                _logger.Error(e.Message);
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }

            _logger.Info(string.Format("{0}: Successfully executed putbyfeature command.", Name));

            // Reached only after every region's command has finished with an empty Error.
            return Ok(true);
        }
    }
}
