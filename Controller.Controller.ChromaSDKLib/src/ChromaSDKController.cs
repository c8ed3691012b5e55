/*
 * Exposes the Chroma SDK manager as Web API actions: reading SDK information, listing supported
 * devices, and setting global, per-application and application-list state. Every action follows
 * the same path. It logs the request, calls the manager inside a try block, and maps the outcome
 * to an HTTP response. A thrown exception becomes a bare 500. A null result, or a false one from a
 * setter, becomes a 500 carrying a short text message. Only a usable result returns 200 with that
 * value as the body.
 */
using System.Net;
using System.Web.Http;
using Common.ChromaSDKLib;
using Common.Internal;
using Contract.ChromaSDKLib;

namespace Controller.Controller.ChromaSDKLib
{
    public class ChromaSDKController : ApiController
    {
        private readonly ITextLogger _logger;
        /// <summary>
        /// Each action calls this through ?., so a null manager does not throw; it yields null,
        /// which the actions report as a failure 500.
        /// </summary>
        private readonly IChromaSDKManager _manager;

        public ChromaSDKController(ITextLogger logger, IChromaSDKManager manager)
        {
            _logger = logger;
            _manager = manager;
        }

        [ActionName("getchromasdk")]
        public IHttpActionResult GetChromaSDK()
        {
            _logger.Info("Received getchromasdk command from client.");

            // Starting at null sends the null-manager case down the "Null result" branch instead
            // of returning Ok(null).
            ChromaSDK chromaSdk = null;
            try
            {
                chromaSdk = _manager?.GetChromaSDK();
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);

                // The exception message reaches only the log; the client gets a 500 with no body.
                return InternalServerError();
            }

            if (chromaSdk != null)
            {
                _logger.Info($"Successfully executed getchromasdk command.");
                return Ok(chromaSdk);
            }

            _logger.Error("Return value is null");
            // Also a 500, but with a text body, so a client can tell a null result apart from an
            // exception.
            return Content(HttpStatusCode.InternalServerError, "Null result");
        }

        [ActionName("getsupporteddevices")]
        public IHttpActionResult GetSupportedDevices(string applicationid)
        {
            _logger.Info("Received getsupporteddevices command from client.");

            System.Collections.Generic.List<string> devices = null;

            try
            {
                // A non-null empty list counts as success, so the client gets 200 with an empty
                // collection.
                devices = _manager?.GetSupportedChromaDevices(applicationid);
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);

                return InternalServerError();
            }

            if (devices != null)
            {
                _logger.Info($"Successfully getsupporteddevices getchromasdk command.");
                return Ok(devices);
            }

            _logger.Error("Return value is null");
            return Content(HttpStatusCode.InternalServerError, "Null result");
        }

        [ActionName("setglobalstate")]
        public IHttpActionResult PostGlobalState(bool state)
        {
            _logger.Info("Received setglobalstate command from client.");

            // Nullable because the ?. call produces bool?; the null check below folds the
            // null-manager case into a plain failure.
            bool? result = false;

            try
            {
                result = _manager?.SetGlobalState(state);

                if (result == null)
                {
                    result = false;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);

                return InternalServerError();
            }

            // Only true passes, because a nullable comparison with true is false for both false
            // and null.
            if (result == true)
            {
                _logger.Info($"Successfully executed setglobalstate command.");
                return Ok(result);
            }

            _logger.Error("Failed to set global status.");
            return Content(HttpStatusCode.InternalServerError, "Failed to set global status.");
        }

        [ActionName("setappstate")]
        public IHttpActionResult PostAppState(string applicationId, bool state)
        {
            _logger.Info("Received setappstate command from client.");

            bool? result = false;

            try
            {
                // The application id and state are passed through unchecked; rejecting a bad id is
                // up to the manager returning false or throwing.
                result = _manager?.SetAppState(applicationId, state);

                if (result == null)
                {
                    result = false;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);

                return InternalServerError();
            }

            if (result == true)
            {
                _logger.Info($"Successfully executed setappstate command.");
                return Ok(result);
            }

            _logger.Error("Failed to set app status.");
            return Content(HttpStatusCode.InternalServerError, "Failed to set app status.");
        }

        [ActionName("setapplist")]
        public IHttpActionResult PostAppList(System.Collections.Generic.List<string> applicationIds)
        {
            _logger.Info("Received setapplist command from client.");

            bool? result = false;

            try
            {
                // The bound list goes to the manager as-is, even if it is null or empty.
                result = _manager?.SetApplicationList(applicationIds);
                if (result == null)
                {
                    result = false;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex.Message);

                return InternalServerError();
            }

            if (result == true)
            {
                _logger.Info($"Successfully executed setapplist command.");
                return Ok(result);
            }

            _logger.Error("Failed to set app list.");
            return Content(HttpStatusCode.InternalServerError, "Failed to set app list.");
        }
    }
}
