/*
 * Reacts to light-pac switch events from the device callback. Given a Guid, it turns Chroma Studio
 * on if it is off and builds an advanced-mode LightingEffects. It fills that object from the data
 * resolver, pushes it to the devices and saves it only if the device step succeeded. Register adds
 * items to the shared singleton list that each switch scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.LightingEffectsLib;
using Common.LightingLib;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.GlobalAppSettingsLib;

namespace Common.LightPacSwitchHandlerLib
{
    public class LightPacSwitchHandler : IRegisterLightPacSwitch
    {
        private readonly ITextLogger _logger = null;
        private readonly ILightPacCallback _LightPacCallback = null;
        private readonly IThreadSafeList<LightingEffects> _LightPacs = null;
        private readonly IDeviceFeatureResolver<LightingEffects> _lightPacDeviceResolver = null;
        private readonly IDataLightingResolver _lightPacDataResolver = null;
        private readonly IGlobalAppSettings _appSettings = null;

        public LightPacSwitchHandler(
            ITextLogger logger,
            ILightPacCallback callback,
            GlobalLightPacSwitchList LightPacs,
            IEnumerable<IDataLightingResolver> lightPacDataResolvers,
            IDeviceFeatureResolver<LightingEffects> lightPacDeviceResolver,
            IGlobalAppSettings appSettings) 
        {
            _logger = logger;

            _LightPacCallback = callback;
            _LightPacs = LightPacs;

            _lightPacDeviceResolver = lightPacDeviceResolver;
            // Keeps only the first injected resolver whose Id equals 0; that one resolver both
            // loads and saves light-pacs.
            _lightPacDataResolver = lightPacDataResolvers.FirstOrDefault(resolver => (resolver.Id).Equals(0));

            // Subscribing here means events reach this handler only once the container has
            // constructed it.
            callback.LightPacSwitchEvent += LightPacSwitch;
            _appSettings = appSettings;
        }

        private void LightPacSwitch(Guid guid)
        {
            LightingEffects lightPac = null;

            if (!_appSettings.GlobalSetting.IsChromaStudioEnabled)
            {
                _appSettings.SetEnableChromaStudio(true);
            }

            foreach (LightingEffects e in _LightPacs.List) // get lightPac
            {
                if (e.Guid.Equals(guid))
                {
                    lightPac = e;
                    _logger.Info(String.Format("LightPacSwitch: LightPac found {0}", lightPac));
                    break;
                }
            }

            lightPac = new LightingEffects()
            {
                Guid = guid,
                Mode = "advanced"
            };

            // A failed lookup is only logged; the device step still runs with the Guid-and-mode
            // object.
            if (!_lightPacDataResolver.Get(ref lightPac))
            {
                _logger.Error("LightPacSwitch: LightPac is not available.");
            }

            bool result;
            result = _lightPacDeviceResolver.Set(lightPac);

            // Saving is skipped when the device step fails, and one error message covers either
            // failure.
            if (result) { result = _lightPacDataResolver.SaveLightPac(lightPac); }

            if (!result) _logger.Error("LightPacSwitchCommand returned false.");
        }

        public bool Register(LightingEffects item)
        {
            _LightPacs.Add(item);
            // Always reports success to the caller.
            return true;
        }
    }
}
