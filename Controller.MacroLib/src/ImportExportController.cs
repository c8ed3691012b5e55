/*
 * Exposes import/export HTTP actions that pass a request body or query value to an import/export
 * manager and return its answer as an HTTP result. Each action follows the same path: log the
 * request, check that the input and the manager are present, call the manager, then map any
 * failure to an HTTP response. Any NullReferenceException, including those thrown here for missing
 * input, becomes a 500 carrying the message text, while any other exception becomes a bare 500.
 * The three fields are set once in the constructor and shared by every action.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using Common.Internal;
using Contract.MappingsLib;
using Contract.KeymappingsLib;
using Contract.Common;
using Contract.ImportExport;
using Common.Configurator;
using Common.ImportExport;

namespace Controller.MacroLib
{
    public class ImportExportController : ApiController
    {
        private readonly ITextLogger _logger;    
        private readonly IImportExportManager _importExportManager;
        private readonly IConfiguratorManager _configManager;

        /// <summary>
        /// The constructor stores the services as given and does not check them for null; a missing
        /// import/export manager is instead caught per request by each action's guard.
        /// </summary>
        public ImportExportController(ITextLogger logger, IConfiguratorManager configManager, IImportExportManager importExportManager)
        {
            _logger = logger;
            _configManager = configManager;
            _importExportManager = importExportManager;
        }

        /// <summary>
        /// Web API routes this action by the name "s3export" rather than by the method name, so
        /// renaming the method alone does not change the route.
        /// </summary>
        [ActionName("s3export")]
        public IHttpActionResult PostS3Export([FromBody]S3ImportExportItems item)
        {
            _logger.Info("PostS3Export: Received s3export command from client.");
            S3ExportStatus result = S3ExportStatus.Invalid;
            try
            {
                // Checking the manager here turns a null dependency into the same handled error as
                // a missing body, rather than an unhandled failure.
                if (item != null && _importExportManager != null)
                {
                    result = _importExportManager.S3Export(item);
                }
                else
                {
                    // The guard throws on purpose so that a null body reaches the
                    // NullReferenceException handler below and returns a 500 whose body is this
                    // message.
                    throw new NullReferenceException("PostS3Export: S3ImportExportItems instance is null.");
                }
            }
            catch (NullReferenceException ex)
            {
                // This handler also catches null references raised inside the manager call, so
                // their messages reach the client too.
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                // Any other exception is logged but returns a 500 with no body, so its message
                // stays in the log.
                return InternalServerError();
            }
            // Only a completed manager call reaches this line, and it returns the manager's status
            // with a 200.
            return Ok(result);
        }

        [ActionName("s3import")]
        public IHttpActionResult PostS3Import([FromBody]S3ImportExportItems item)
        {
            _logger.Info("PostS3Import: Received s3import command from client.");
            S3ImportStatus result = S3ImportStatus.Invalid;
            try
            {
                // A null body and a null manager are reported with the same message, although the
                // message mentions only the body.
                if (item != null && _importExportManager != null)
                {
                    result = _importExportManager.S3Import(item);
                }
                else
                {
                    throw new NullReferenceException("PostS3Import: S3ImportExportItems instance is null.");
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
            return Ok(result);
        }

        /// <summary>
        /// This action follows the export flow but takes an S3CloudImportItems body and returns an
        /// import status.
        /// </summary>
        [ActionName("s3cloudimport")]
        public IHttpActionResult PostS3CloudImport([FromBody]S3CloudImportItems item)
        {
            _logger.Info("PostS3CloudImport: Received s3cloudimport command from client.");
            S3ImportStatus result = S3ImportStatus.Invalid;
            try
            {
                if (item != null && _importExportManager != null)
                {
                    result = _importExportManager.S3CloudImport(item);
                }
                else
                {
                    throw new NullReferenceException("PostS3CloudImport: S3CloudImportItems instance is null.");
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
            return Ok(result);
        }

        [ActionName("gets3clouddevices")]
        public IHttpActionResult GetCloudDevices(long handle)
        {
            _logger.Info("GetCloudDevices: Received gets3clouddevices command from client.");
            List<Device> result = new List<Device>();
            // The handle is resolved to a device before the try block, so an exception raised by
            // FindDevice is not converted by the handlers below.
            Device device = _configManager.FindDevice(handle);
            try
            {
                // An unknown handle, meaning FindDevice returned null, is treated as missing input
                // and yields the 500 with the message below.
                if (device != null && _importExportManager != null)
                {
                    result = _importExportManager.GetS3CloudDevices(device);
                }
                else
                {
                    throw new NullReferenceException("GetCloudDevices: instance is null.");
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
            // On success this returns whatever list the manager produced, in place of the empty
            // list created above.
            return Ok(result);
        }

        [ActionName("gets3cloudprofiles")]
        public IHttpActionResult GetCloudProfiles(uint pid)
        {
            _logger.Info("GetCloudProfiles: Received gets3cloudprofiles command from client.");
            List<Profile> result = new List<Profile>();
            try
            {
                // A pid of 0 counts as missing input. For example, pid=0 skips the manager call
                // and returns a 500 whose body reads "GetCloudProfiles: instance is null."
                if (pid != 0 && _importExportManager != null)
                {
                    result = _importExportManager.GetS3CloudProfiles(pid);
                }
                else
                {
                    throw new NullReferenceException("GetCloudProfiles: instance is null.");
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
            return Ok(result);
        }

        [ActionName("gets3cloudmappings")]
        public IHttpActionResult GetCloudMappings(uint pid)
        {
            _logger.Info("GetCloudMappings: Received gets3cloudmappings command from client.");
            List<Mappings> result = new List<Mappings>();
            try
            {
                if (pid != 0 && _importExportManager != null)
                {
                    // This uses the same pid rule as the profiles action, where 0 is rejected and
                    // any nonzero value is passed through unchanged.
                    result = _importExportManager.GetS3CloudMappings(pid);
                }
                else
                {
                    throw new NullReferenceException("GetCloudMappings: instance is null.");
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
            return Ok(result);
        }

        [ActionName("gets3cloudkeymappings")]
        public IHttpActionResult GetCloudKeymappings(uint pid)
        {
            _logger.Info("GetCloudKeymappings: Received gets3cloudkeymappings command from client.");
            List<Keymappings> result = new List<Keymappings>();
            try
            {
                if (pid != 0 && _importExportManager != null)
                {
                    // The keymappings lookup repeats the pid guard. Its result list is returned
                    // with a 200 only when the call completes.
                    result = _importExportManager.GetS3CloudKeymappings(pid);
                }
                else
                {
                    throw new NullReferenceException("GetCloudKeymappings: instance is null.");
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
            // The success path is the only one that serializes the list, because every failure has
            // already returned an error response.
            return Ok(result);
        }
    }
}
