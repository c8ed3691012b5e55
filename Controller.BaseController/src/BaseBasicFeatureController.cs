using System;
using System.Net;
using System.Web;
using System.Web.Http;
using Common.Configurator;
using Common.Internal;
using Contract.Common;

namespace Controller.BaseController
{
    /// <summary>
    /// Baseclass for basic feature Api Controllers.
    /// </summary>
    /// <typeparam name="TCommandFactory">Generic command factory class.</typeparam>
    public abstract class BaseBasicFeatureController<TCommandFactory> : ApiController where TCommandFactory : class
    {
        #region Fields

        /// <summary>
        /// Read-only logger instance field.
        /// </summary>
        protected readonly ITextLogger _logger;

        /// <summary>
        /// Read-only IConfiguratorManager interface field.
        /// </summary>
        protected readonly IConfiguratorManager _manager;

        /// <summary>
        /// Read-only ICommandFactory{T} interface field.
        /// </summary>
        protected readonly ICommandFactory<TCommandFactory> _factory;

        #endregion

        #region Constructors

        /// <summary>
        /// BaseBasicFeatureController Constructor.
        /// </summary>
        /// <param name="logger">ITextLogger instance.</param>
        /// <param name="manager">IConfiguratorManager instance.</param>
        /// <param name="factory">ICommandFactory{T} interface.</param>
        protected BaseBasicFeatureController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<TCommandFactory> factory)
        {
            // No null checks are made here; every action dereferences the logger, manager and
            // factory.
            _logger = logger;
            _manager = manager;
            _factory = factory;
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// Get the concrete class name of the controller.
        /// </summary>
        protected string Name
        {
            get
            {
                // The runtime type is used, so log lines name the concrete derived controller
                // rather than this base.
                return this.GetType().Name;
            }
        }

        #endregion

        #region Protected GET & POST & PUT & DELETE methods

        /// <summary>
        /// Executes GET command to get full list of features.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult DoGetAll<TFeature, TResult>() where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received getall command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it; every
            // path that leaves it null has already returned.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Instantiate concrete IConfiguratorCommand interface.
                commandInterface = _factory.GetAllCommand<TFeature, TResult>();

                // IConfiguratorCommand interface is correctly instantiated.
                if (commandInterface != null)
                {
                    // Execute command
                    _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                }
                // Concrete command interface class is null.
                else
                {
                    // A missing command is raised as NullReferenceException so that it reaches the
                    // first catch and its message is sent to the client.
                    throw new NullReferenceException(
                        string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                // Only NullReferenceException messages are sent in the body; other exceptions are
                // logged and answered with a bare 500.
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            //// Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed getall command.", Name));
                // Result is returned even when it holds only its default value, because success is
                // judged solely by an empty Error.
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }

        /// <summary>
        /// Executes GET command to get a features by device.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <param name="device">Device class.</param>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult DoGetByDevice<TFeature, TResult>(Device device) where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received getbydevice command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Device instance is non-null
                if (device != null)
                {
                    // Instantiate concrete IConfiguratorCommand interface.
                    commandInterface = _factory.GetCommand<TFeature, TResult, Device>(device);
                    // IConfiguratorCommand interface is correctly instantiated.
                    if (commandInterface != null)
                    {
                        // Execute command
                        _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                    }
                    // Concrete command interface class is null.
                    else
                    {
                        throw new NullReferenceException(
                            string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                    }
                }
                    // Device instance is null.
                else
                {
                    // Raised as NullReferenceException so it shares the first catch and its
                    // message reaches the client with a 500.
                    throw new NullReferenceException(string.Format("{0}: Device instance is null.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            // Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed getbydevice command.", Name));
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }

        /// <summary>
        /// Executes PUT command to change a feature.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <param name="feature">Feature class.</param>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult DoPutByFeature<TFeature, TResult>(IFeature feature) where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received putbyfeature command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Feature instance is non-null
                if (feature != null)
                {
                    // Instantiate concrete IConfiguratorCommand interface.
                    commandInterface = _factory.PutCommand<TFeature, TResult, IFeature>(feature);
                    // IConfiguratorCommand interface is correctly instantiated.
                    if (commandInterface != null)
                    {
                        // Execute command
                        _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                    }
                    // Concrete command interface class is null.
                    else
                    {
                        throw new NullReferenceException(
                            string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                    }
                }
                    // Feature instance is null.
                else
                {
                    // Raised as NullReferenceException so it shares the first catch and its
                    // message reaches the client with a 500.
                    throw new NullReferenceException(string.Format("{0}: Feature instance is null.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            // Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed putbyfeature command.", Name));
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }

        /// <summary>
        /// Executes POST command to add a feature.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <param name="device">Device class.</param>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult AddByDevice<TFeature, TResult>(Device device) where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received addbydevice command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Device instance is non-null
                if (device != null)
                {
                    // Instantiate concrete IConfiguratorCommand interface.
                    commandInterface = _factory.PostCommand<TFeature, TResult, Device>(device);
                    // IConfiguratorCommand interface is correctly instantiated.
                    if (commandInterface != null)
                    {
                        // Execute command
                        _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                    }
                    // Concrete command interface class is null.
                    else
                    {
                        throw new NullReferenceException(
                            string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                    }
                }
                    // Device instance is null.
                else
                {
                    // Raised as NullReferenceException so it shares the first catch and its
                    // message reaches the client with a 500.
                    throw new NullReferenceException(string.Format("{0}: Device instance is null.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            // Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed addbydevice command.", Name));
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }

        /// <summary>
        /// Executes POST command to add a feature.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <param name="feature">Basic feature class.</param>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult AddByFeature<TFeature, TResult>(TFeature feature) where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received addbyfeature command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Feature instance is non-null
                if (feature != null)
                {
                    // Instantiate concrete IConfiguratorCommand interface.
                    commandInterface = _factory.PostCommand<TFeature, TResult, TFeature>(feature);
                    // IConfiguratorCommand interface is correctly instantiated.
                    if (commandInterface != null)
                    {
                        // Execute command
                        _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                    }
                    // Concrete command interface class is null.
                    else
                    {
                        throw new NullReferenceException(
                            string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                    }
                }
                    // Feature instance is null.
                else
                {
                    // Raised as NullReferenceException so it shares the first catch and its
                    // message reaches the client with a 500.
                    throw new NullReferenceException(string.Format("{0}: feature instance is null.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            // Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed addbyfeature command.", Name));
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }

        /// <summary>
        /// Executes DELETE command to delete a basic feature.
        /// </summary>
        /// <typeparam name="TFeature">Generic feature class.</typeparam>
        /// <typeparam name="TResult">Generic result value.</typeparam>
        /// <param name="feature">Basic feature class that needs to be deleted.</param>
        /// <returns>ActionResult</returns>
        protected virtual IHttpActionResult DeleteByFeature<TFeature, TResult>(TFeature feature) where TFeature : IFeature, new()
        {
            _logger.Info(string.Format("{0}: Received deletebyfeature command from client.", Name));

            // Declared outside the try so the checks after the catch blocks can read it.
            IConfiguratorCommand<TFeature, TResult> commandInterface = null;

            // Handle exceptions
            try
            {
                // Feature instance is non-null
                if (feature != null)
                {
                    // Instantiate concrete IConfiguratorCommand interface.
                    commandInterface = _factory.DeleteCommand<TFeature, TResult, TFeature>(feature);
                    // IConfiguratorCommand interface is correctly instantiated.
                    if (commandInterface != null)
                    {
                        // Execute command
                        _manager.ExecuteCommand<TFeature, TResult>(commandInterface);
                    }
                    // Concrete command interface class is null.
                    else
                    {
                        throw new NullReferenceException(
                            string.Format("{0}: Failed to create IConfiguratorCommand interface.", Name));
                    }
                }
                    // Feature instance is null.
                else
                {
                    // Raised as NullReferenceException so it shares the first catch and its
                    // message reaches the client with a 500.
                    throw new NullReferenceException(string.Format("{0}: Device instance is null.", Name));
                }
            }
                // Exception raised in ICommandFactory<T> instance.
            catch (NullReferenceException nre)
            {
                _logger.Error(nre.Message);
                return Content(HttpStatusCode.InternalServerError, nre.Message);
            }
                // Unexpected exception.
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return InternalServerError();
            }
            // Post-checking if an error snook through the concrete command.
            if (String.IsNullOrEmpty(commandInterface.Error))
            {
                _logger.Info(string.Format("{0}: Successfully executed deletebyfeature command.", Name));
                return Ok(commandInterface.Result);
            }
            _logger.Error(commandInterface.Error);
            return Content(HttpStatusCode.InternalServerError, commandInterface.Error);
        }
        #endregion
    }
}
