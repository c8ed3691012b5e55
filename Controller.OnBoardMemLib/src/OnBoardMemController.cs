/*
 * Exposes a device's onboard memory features as Web API actions, each of which turns one request
 * into a configurator command and reports the outcome as an HTTP response. Get and Put hand off to
 * base class helpers. Every other action looks up the device by handle, casts the injected factory
 * to OnBoardMemCommandFactory, builds a typed command, runs it through the configurator manager,
 * and then reads the command's Error and Result. The manager, factory and logger are inherited and
 * shared by all actions; the macro manager held here is read only by the macro-size action.
 * Failures become 500 responses, and the message reaches the client only when the exception is a
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Common.Internal;
using Common.Configurator;
using Common.MacroLib;
using Contract.Common;
using Controller.BaseController;

using AdvFeat = Contract.OnBoardMemLib.OnBoardMem;
using Mappings = Contract.MappingsLib.Mappings;
using DPI = Contract.DPILib.DPI;
using DPIStages = Contract.DPIStagesLib.DPIStages;
using Macro = Contract.MacroLib.Macro;
using OnBoardMacro = Contract.OnBoardMemLib.OnBoardMacro;
using OnBoardMemSlot = Contract.OnBoardMemLib.OnBoardMemSlot;

namespace Controller.OnBoardMemLib
{
    /// <summary>
    /// Represents the controller API layer between the client and the configurator library.
    /// </summary>
    public class OnBoardMemController : BaseAdvancedFeatureController<OnBoardMemCommandFactory>
    {
        /// <summary>
        /// Optional source of macro contents. Only PostGetMacroSize reads it, and when it is null
        /// that action skips the refresh instead of failing the request.
        /// </summary>
        private readonly IMacroManager _macroManager;

        /// <summary>
        /// Logger, configurator manager and command factory are passed to the base class. The
        /// actions use the inherited _logger, _manager and _factory members rather than these
        /// parameters; only the macro manager is stored by this class.
        /// </summary>
        public OnBoardMemController(ITextLogger logger, IConfiguratorManager manager, IMacroManager macroManager, ICommandFactory<OnBoardMemCommandFactory> factory) :
            base(logger, manager, factory)
        {
            // Stored without a null check, so a null macro manager is accepted and simply turns
            // off the macro lookup in PostGetMacroSize.
            _macroManager = macroManager;
        }

        /// <summary>
        /// Gets the onboard memory information from the connected device.
        /// </summary>
        /// <param name="handle">The target device handle to use.</param>
        /// <returns>The onboard memory information in the response body.</returns>
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // Get desired device.
            Device device = _manager.FindDevice(handle);

            // Return the feature information.
            return DoGetByDevice<AdvFeat, AdvFeat>(device);
        }

        /// <summary>
        /// Sets the onboard memory information based on the json-formatted body of the message.
        /// </summary>
        /// <param name="item">The onboard memory information to apply.</param>
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] AdvFeat item)
        {
            // Delegates to the base helper with the body-bound item. No handle parameter is taken
            // here, so any device selection happens inside that helper or comes from the item
            // itself, not from this method.
            return DoPutByFeature<AdvFeat, Boolean>(item);
        }

        /// <summary>
        /// Web API binds the complex OnBoardMemSlot parameter from the request body and the long
        /// handle from the URI by default, and the Post prefix on the method name makes the action
        /// answer POST. After the try block, a null or empty Error counts as success and Ok returns
        /// the int Result; any other Error text is logged and sent back with status 500.
        /// </summary>
        [ActionName("addprofile")]
        public IHttpActionResult PostAddProfile(long handle, OnBoardMemSlot slot)
        {
            // FindDevice runs before the try, so an exception it throws escapes the handlers
            // below; a null return for an unknown handle is caught by the device check inside the
            // try instead.
            Device device = _manager.FindDevice(handle);
            // Declared outside the try so its Error and Result can be read afterwards. Every path
            // that leaves it null throws and then returns from a catch, so the code after the try
            // only ever sees a command that was created and executed without an exception.
            IConfiguratorCommand<AdvFeat, int> command = null;

            // Log.
            _logger.Info("Received addprofile command from client.");

            // The three precondition failures below are raised as NullReferenceException on
            // purpose, so the first catch sends their text to the client. A NullReferenceException
            // thrown from inside the factory or ExecuteCommand takes the same path and its message
            // is returned as well.
            try
            {
                // The checks run in a fixed order (device, then factory, then command), and the
                // first one that fails decides the reply. For example, an unknown handle yields
                // "device instance is null." even when the factory is also unusable.
                if (device != null)
                {
                    // The as cast gives null instead of throwing when _factory is not an
                    // OnBoardMemCommandFactory, and the test below turns that into an error reply.
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.AddProfileCommand<AdvFeat, int>(device, slot);
                        // The factory only builds the command; ExecuteCommand is what runs it,
                        // after which Error and Result are read. A null command here means the
                        // factory could not build one for this device and slot.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            // Caught by the NullReferenceException handler below, which logs this
                            // text and returns it in a 500 response.
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        // Reached only when the injected factory has the wrong runtime type or is
                        // null.
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    // An unknown handle ends here, so a client sees 500 with this message rather
                    // than a 404.
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Any exception other than NullReferenceException gives a bare 500 with no body,
                // so its message exists only in the log.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed addprofile command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Removes the profile at index. Only device and index reach the factory, and the bool
        /// Result is returned as it is, so a command that completes with an empty Error but a false
        /// result still produces 200 OK carrying false.
        /// </summary>
        [ActionName("deleteprofile")]
        public IHttpActionResult PostDeleteProfile(long handle, int index, String ixtelinID)
        {
            // Looked up before the try in the same way as in addprofile; a null device is handled
            // by the first check inside the try.
            Device device = _manager.FindDevice(handle);
            // The bool type argument sets the type of Result, which is what the client receives on
            // success.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received deleteprofile command from client.");

            // Same three-step guard as addprofile: device, factory cast, created command, each
            // failure thrown as NullReferenceException so the client gets its message.
            try
            {
                if (device != null)
                {
                    // The cast is repeated in every action because _factory is not held as
                    // OnBoardMemCommandFactory.
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.DeleteProfileCommand<AdvFeat, bool>(device, index);
                        // Execution happens only when the factory returned a command; otherwise
                        // the throw below ends the request.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            // Sent back to the client as the 500 body by the first catch.
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Unlike the NullReferenceException path, no detail is returned here.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed deleteprofile command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Reads the profile stored at index and returns it as an OnBoardMemSlot. Failures follow
        /// the same pattern as the other actions: a missing device, a wrong factory type or a null
        /// command give 500 with a message, and any other exception gives a bare 500.
        /// </summary>
        [ActionName("getprofile")]
        public IHttpActionResult PostGetProfile(long handle, int index)
        {
            // The handle comes from the URI, since the action has no complex parameter for a body.
            Device device = _manager.FindDevice(handle);
            // The OnBoardMemSlot type argument makes Result the slot object that Ok serializes
            // into the response body.
            IConfiguratorCommand<AdvFeat, OnBoardMemSlot> command = null;

            // Log.
            _logger.Info("Received getprofile command from client.");

            // Both profile creation and profile reading go through this identical guard and catch
            // layout; only the factory method and the Result type differ.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetProfileCommand<AdvFeat, OnBoardMemSlot>(device, index);
                        // A null command leads to the NullReferenceException below instead of a
                        // call to ExecuteCommand.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Exceptions raised while executing the read, other than NullReferenceException,
                // end here with no body.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getprofile command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Reads the DPI setting of the profile at index. Success returns the DPI object as Result;
        /// a non-empty Error returns 500 with that text.
        /// </summary>
        [ActionName("getprofiledpi")]
        public IHttpActionResult PostGetProfileDPI(long handle, int index)
        {
            // Device resolution is the same as in every other action: a null result is rejected
            // inside the try.
            Device device = _manager.FindDevice(handle);
            // Typed with DPI so the successful response body is the DPI value read for that
            // profile.
            IConfiguratorCommand<AdvFeat, DPI> command = null;

            // Log.
            _logger.Info("Received getprofiledpi command from client.");

            // The device and factory must both be present before the command is built; index is
            // passed through unchecked, so any range check happens in the factory or the command.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetProfileDPICommand<AdvFeat, DPI>(device, index);
                        // After this call the command's Error decides between Ok and a 500 reply.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Message is logged only; the client receives 500 without it.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getprofiledpi command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Writes a DPI value to the profile at index. This method shares its C# name with the
        /// DPIStages overload further down; the two are told apart by parameter types, and the
        /// ActionName values give them separate routes, setprofiledpi and setprofiledpistages.
        /// </summary>
        [ActionName("setprofiledpi")]
        public IHttpActionResult PostSetProfileDPIStages(long handle, int index, String razerid, DPI dpi)
        {
            // Resolved outside the try; a null device is turned into a 500 with a message inside
            // it.
            Device device = _manager.FindDevice(handle);
            // Result is bool, returned as it is on success whatever its value.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received setprofiledpi command from client.");

            // Only device, index and dpi are handed to the factory.
            try
            {
                if (device != null)
                {
                    // Cast to reach the DPI-specific factory methods, which the inherited factory
                    // type does not expose here.
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.SetProfileDPICommand<AdvFeat, bool>(device, index, dpi);
                        // The DPI body is bound as a complex type by Web API, so a missing body
                        // reaches the factory as null and is left for the factory or command to
                        // handle.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Non-NullReferenceException failures during the write return a bodiless 500.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed setprofiledpi command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Reads the DPI stages of the profile at index and returns them as a DPIStages object.
        /// </summary>
        [ActionName("getprofiledpistages")]
        public IHttpActionResult PostGetProfileDPIStages(long handle, int index)
        {
            // An unknown handle leads to the "device instance is null." reply.
            Device device = _manager.FindDevice(handle);
            // The DPIStages type argument sets the type of the returned Result.
            IConfiguratorCommand<AdvFeat, DPIStages> command = null;

            // Log.
            _logger.Info("Received getprofiledpistages command from client.");

            // Follows the same check order as the other actions, so the error message identifies
            // the first missing piece.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetProfileDPIStagesCommand<AdvFeat, DPIStages>(device, index);
                        // Executed only when the factory produced a command for this device and
                        // index.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Detail of other exceptions stays in the log only.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getprofiledpistages command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Writes DPI stages to the profile at index. It shares its C# name with the DPI overload
        /// above and is reached through the setprofiledpistages route, with dpistages bound from
        /// the request body.
        /// </summary>
        [ActionName("setprofiledpistages")]
        public IHttpActionResult PostSetProfileDPIStages(long handle, int index, String razerid, DPIStages dpistages)
        {
            // Same null-device handling as the other actions, checked inside the try.
            Device device = _manager.FindDevice(handle);
            // Success returns this bool Result as it is, so false still comes back with 200 OK.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received setprofiledpistages command from client.");

            // Device, index and dpistages are passed to the factory.
            try
            {
                if (device != null)
                {
                    // A wrong factory type makes the as cast return null, which is reported as
                    // "onBoardMemCommandFactory instance is null."
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.SetProfileDPIStagesCommand<AdvFeat, bool>(device, index, dpistages);
                        // Only a non-null command is run.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // The client gets no message for these failures.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed setprofiledpistages command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Reads the LED brightness of the profile at index. The type is written with its full
        /// namespace, Contract.LedBrightnessLib.LedBrightness, because the using aliases above do
        /// not cover it.
        /// </summary>
        [ActionName("getprofileledbrightness")]
        public IHttpActionResult PostGetProfileLedBrightness(long handle, int index)
        {
            // Looked up before the try, like everywhere else in the class.
            Device device = _manager.FindDevice(handle);
            // Result on success is the LedBrightness object read for the profile.
            IConfiguratorCommand<AdvFeat, Contract.LedBrightnessLib.LedBrightness> command = null;

            // Log.
            _logger.Info("Received getprofileledbrightness command from client.");

            // The same guard chain applies, so the three NullReferenceException messages are the
            // only errors whose text the client can get from the catch blocks.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetProfileLedBrightnessCommand<AdvFeat, Contract.LedBrightnessLib.LedBrightness>(device, index);
                        // ExecuteCommand runs the read; its outcome is in Error and Result
                        // afterwards.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Bare 500 for any exception type other than NullReferenceException.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getprofileledbrightness command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Writes LED brightness to the profile at index, with ledBrightness bound from the body as
        /// a complex type. Success returns the bool Result.
        /// </summary>
        [ActionName("setprofileledbrightness")]
        public IHttpActionResult PostSetProfileLedBrightness(long handle, int index, String razerid, Contract.LedBrightnessLib.LedBrightness ledBrightness)
        {
            // A null device is rejected inside the try with a message reply.
            Device device = _manager.FindDevice(handle);
            // The bool type argument matches the other set-style actions.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received setprofileledbrightness command from client.");

            // Device, index and ledBrightness are what the factory receives.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    // Continues only when the cast found an OnBoardMemCommandFactory.
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.SetProfileLedBrightnessCommand<AdvFeat, bool>(device, index, ledBrightness);
                        // A null command is reported instead of executed.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Exceptions of other types are logged, and only a status code is returned.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed setprofileledbrightness command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Reads the key mappings of the profile at index. Unlike the other read actions it also
        /// takes a Mappings object bound from the body and passes it to the factory along with
        /// device and index; the Mappings Result is what the client gets back.
        /// </summary>
        [ActionName("getprofilemappings")]
        public IHttpActionResult PostGetProfileMappings(long handle, int index, Mappings mappings)
        {
            // Same device resolution; an unknown handle ends in a 500 with a message.
            Device device = _manager.FindDevice(handle);
            // Typed with Mappings, so the successful body is the mappings object held by the
            // command after execution.
            IConfiguratorCommand<AdvFeat, Mappings> command = null;

            // Log.
            _logger.Info("Received getprofilemappings command from client.");

            // The input mappings are used only by the factory call; this method does not read or
            // change them.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetProfileMappingsCommand<AdvFeat, Mappings>(device, index, mappings);
                        // Runs the read only when the factory produced a command.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // No body is returned for these exceptions.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getprofilemappings command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Writes key mappings to the profile at index, with mappings bound from the body. Success
        /// returns the bool Result; a non-empty Error goes back as 500 with its text.
        /// </summary>
        [ActionName("setprofilemappings")]
        public IHttpActionResult PostSetProfileMappings(long handle, int index, String razerid, Mappings mappings)
        {
            // Resolved before the try; a null device is handled inside it.
            Device device = _manager.FindDevice(handle);
            // Bool result, as for the other write actions.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received setprofilemappings command from client.");

            // Device, index and mappings go to the factory; nothing else from the request is used.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.SetProfileMappingsCommand<AdvFeat, bool>(device, index, mappings);
                        // Execution is skipped and an error thrown when no command was built.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Other failures are reported only through the log.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed setprofilemappings command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Checks a profile's mappings. Only the profile is passed to the factory, but the device
        /// lookup still gates the request, so an unknown handle fails with "device instance is
        /// null." before any validation runs.
        /// </summary>
        [ActionName("validatemappings")]
        public IHttpActionResult PostValidateMappings(long handle, Contract.Common.Profile profile)
        {
            // The device found here is not handed to the command; it serves only as the first
            // check below.
            Device device = _manager.FindDevice(handle);
            // The bool Result from the check is returned with 200 whenever Error is empty.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received validatemappings command from client.");

            // The same three checks run as in the other actions, although only the factory and
            // command take part in the validation itself.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.ValidateMappingsCommand<AdvFeat, bool>(profile);
                        // A null command from ValidateMappingsCommand is reported like the others.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Bare 500 on other exception types.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed validatemappings command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Computes a macro's size as a double. Before the command is built, the macro from the
        /// body may be replaced by the macro manager's copy, so the size is computed from the
        /// refreshed data when that lookup succeeds.
        /// </summary>
        [ActionName("getmacrosize")]
        public IHttpActionResult PostGetMacroSize(long handle, Macro macro)
        {
            // Same device resolution as the other actions.
            Device device = _manager.FindDevice(handle);
            // Result is a double; its unit is decided by the command.
            IConfiguratorCommand<AdvFeat, double> command = null;

            // Log.
            _logger.Info("Received getmacrosize command from client.");

            // The macro refresh sits inside the try, so an exception from the macro manager is
            // caught and reported like any other failure.
            try
            {
                // The device is checked before the macro manager is consulted, so no lookup
                // happens for an unknown handle.
                if (device != null)
                {
                    // The refresh runs after the factory check and before the command is built, so
                    // the command receives whatever macro holds after the lookup.
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Skipped when no macro manager was injected, leaving the macro exactly as
                        // bound from the request.
                        if (_macroManager != null)
                        {
                            // Get our Macro from the server...
                            if (!_macroManager.Get(ref macro))
                            {
                                // A failed lookup is only logged; execution continues with the
                                // macro as it stands after the call, so a failed refresh does not
                                // fail the request.
                                _logger.Error("Failed to get macro events!");
                            }
                        }

                        // Create command.
                        command = factory.GetMacroSizeCommand<AdvFeat, double>(device, macro);
                        // Runs only when the factory built a size command for this device and
                        // macro.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            // Reported to the client with status 500 and this text.
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Includes exceptions from the macro manager's Get, which return 500 without a
                // body.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getmacrosize command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Adds macro data to the device. The macro is passed as bound from the body; unlike
        /// getmacrosize this action does not consult the macro manager.
        /// </summary>
        [ActionName("addmacro")]
        public IHttpActionResult PostAddMacroData(long handle, Macro macro)
        {
            // An unknown handle ends in the device error message.
            Device device = _manager.FindDevice(handle);
            // Success returns the bool Result, false included.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received addmacro command from client.");

            // Same guard order: device, factory, command.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.AddMacroDataCommand<AdvFeat, bool>(device, macro);
                        // Execution only when a command was created.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Only the log keeps the detail of these failures.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed addmacro command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Removes macro data from the device using the macro bound from the body, without any
        /// lookup through the macro manager.
        /// </summary>
        [ActionName("removemacro")]
        public IHttpActionResult PostRemoveMacroData(long handle, Macro macro)
        {
            // A null device is rejected inside the try.
            Device device = _manager.FindDevice(handle);
            // Bool Result returned as it is on success.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received removemacro command from client.");

            // Same structure as addmacro; only the factory method differs.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.RemoveMacroDataCommand<AdvFeat, bool>(device, macro);
                        // A missing command is turned into an error reply instead of a call.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Bare 500 for other exception types.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed removemacro command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Lists the macros stored on the device as OnBoardMacro entries, using only the device. On
        /// success the list object in Result is returned with 200, and an empty list comes back as
        /// an empty array rather than an error.
        /// </summary>
        [ActionName("getmacroprofilelist")]
        public IHttpActionResult PostGetMacroProfileList(long handle)
        {
            // Only the handle is needed; there is no body parameter.
            Device device = _manager.FindDevice(handle);
            // The List of OnBoardMacro type argument is what Ok serializes.
            IConfiguratorCommand<AdvFeat, List<OnBoardMacro>> command = null;

            // Log.
            _logger.Info("Received getmacroprofilelist command from client.");

            // Same checks as every other action before the listing command is built.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.GetMacroProfileList<AdvFeat, List<OnBoardMacro>>(device);
                        // The listing runs only when the factory returned a command.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Other exceptions lead to a 500 with no body.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed getmacroprofilelist command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Asks whether the device holds the macro identified by guid, a simple type bound from the
        /// URI. The method name carries no HTTP verb prefix and no verb attribute, so under Web API
        /// conventions it answers POST. Success returns the bool Result, so an absent macro comes
        /// back as false with 200.
        /// </summary>
        [ActionName("hasmacro")]
        public IHttpActionResult HasMacro(long handle, Guid guid)
        {
            // An unknown handle fails before the guid is used.
            Device device = _manager.FindDevice(handle);
            // The bool Result is the answer to the query, not a success flag, so false is a normal
            // outcome.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received hasmacro command from client.");

            // Device and guid are all that reach the factory.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.HasMacroCommand<AdvFeat, bool>(device, guid);
                        // Executed only when a command was built.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // No body for these failures.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed hasmacro command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }

        /// <summary>
        /// Resets the device's onboard memory feature through a command built from the device
        /// alone. The HttpGet attribute is what makes this action answer GET, since its name
        /// carries no verb prefix.
        /// </summary>
        [ActionName("reset")]
        [HttpGet]
        public IHttpActionResult Reset(long handle)
        {
            // A missing device is reported with status 500 and a message, as in the other actions.
            Device device = _manager.FindDevice(handle);
            // Success returns the bool Result as it is.
            IConfiguratorCommand<AdvFeat, bool> command = null;

            // Log.
            _logger.Info("Received reset command from client.");

            // Same three checks before the reset command is built.
            try
            {
                if (device != null)
                {
                    OnBoardMemCommandFactory factory = _factory as OnBoardMemCommandFactory;
                    if (factory != null)
                    {
                        // Create command.
                        command = factory.ResetCommand<AdvFeat, bool>(device);
                        // The reset runs only when the factory produced a command.
                        if (command != null)
                        {
                            // Execute command.
                            _manager.ExecuteCommand(command);
                        }
                        else
                        {
                            throw new NullReferenceException("Failed to create IConfiguratorCommand interface.");
                        }
                    }
                    else
                    {
                        throw new NullReferenceException("onBoardMemCommandFactory instance is null.");
                    }
                }
                else
                {
                    throw new NullReferenceException("device instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                // Log error message.
                _logger.Error(ex.Message);

                // Other exception types end with a bare 500; their message is only logged.
                return InternalServerError();
            }

            // Return that requested value in the response body.
            if (String.IsNullOrEmpty(command.Error))
            {
                // Log.
                _logger.Info("Successfully executed reset command.");

                // Return the result.
                return Ok(command.Result);
            }
            else
            {
                // Log error message.
                _logger.Error(command.Error);

                // Return the error message back to the client.
                return Content(HttpStatusCode.InternalServerError, command.Error);
            }
        }
    }
}
