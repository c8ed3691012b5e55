/*
 * Exposes calibration through Web API actions. Each action delegates to a base-class helper that
 * works with the injected configurator manager and calibration command factory.
 */
using Common.Configurator;
using Common.Internal;
using Contract.Audio.CalibrationLib;
using Contract.Common;
using Controller.BaseController;
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace Controller.CalibrationLib
{
    public class CalibrationController:BaseAdvancedFeatureController<CalibrationCommandFactory>
    {
        public CalibrationController(ITextLogger logger, IConfiguratorManager manager, ICommandFactory<CalibrationCommandFactory> factory)
            : base(logger, manager, factory)
        {
        }

        [ActionName("getall")]
        public IHttpActionResult GetAll()
        {
            return DoGetAll<Calibration, List<Calibration>>();
        }
        [ActionName("getbydevicehandle")]
        public IHttpActionResult Get(long handle)
        {
            // The manager resolves the handle to a Device first, because the factory builds the
            // get command from a Device, not from a handle.
            Device d = _manager.FindDevice(handle);
            return DoGetByDevice<Calibration, Calibration>(d);
        }
        [ActionName("putbyfeature")]
        public IHttpActionResult Put([FromBody] Calibration item)
        {
            return DoPutByFeature<Calibration, Boolean>(item);
        }
    }
}
