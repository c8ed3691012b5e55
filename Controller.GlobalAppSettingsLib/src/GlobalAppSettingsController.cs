/*
 * Serves global application settings over Web API: the "get" action returns the current settings
 * object from the injected settings service. A PUT action passes a boolean flag to that same
 * service and returns the service's boolean result.
 */
using Common.Internal;
using Common.GlobalAppSettingsLib;
using Contract.UISettingsLib;
using System;
using System.Net;
using System.Web.Http;


namespace Controller.GlobalAppSettingsLib {
    public class GlobalAppSettingsController : ApiController {

        private readonly ITextLogger _logger = null;
        private readonly IGlobalAppSettings _settings = null;

        public GlobalAppSettingsController(ITextLogger logger, IGlobalAppSettings settings) {
            _logger = logger;
            _settings = settings;
        }

        [ActionName("get")]
        public IHttpActionResult Get() {
            GlobalAppSettings settings = _settings.GlobalSetting;
            return Ok(settings);
        }

        [HttpPut]
        [ActionName("setenablechromastudio")]
        public IHttpActionResult SetEnableChromaStudio(bool value) {
            bool result = false;
            try {
                result = _settings.SetEnableChromaStudio(value);
            } catch (NullReferenceException ex) {
                _logger.Error(ex.Message);
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            } catch (Exception ex) {
                _logger.Error(ex.Message);
                return InternalServerError();
            }
            return Ok(result);
        }
    }
}
