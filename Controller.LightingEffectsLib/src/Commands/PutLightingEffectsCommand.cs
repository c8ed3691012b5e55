/*
 * Applies a lighting effect setting to a device through a feature resolver, doing all the work in
 * the constructor and keeping the outcome in _result. The constructor that takes global settings
 * first checks the mode against the Chroma Studio flag: "advanced" needs it enabled and "basic"
 * needs it disabled. A mismatch logs an error and stops before the effect is applied.
 */
using Common.Configurator;
using Common.DeviceDetection;
using Common.Internal;
using Contract.LightingEffectsLib;
using Contract.TestEffectLib;
using Common.Storage;
using Common.GlobalAppSettingsLib;
using Controller.BaseController;

namespace Controller.LightingEffectsLib.Commands
{
    public class PutLightingEffectsCommand : BaseBasicFeaturePutByFeatureCommand<LightingEffects, bool>
    {
        public PutLightingEffectsCommand(ITextLogger logger, LightingEffects setting, IDeviceFeatureResolver<LightingEffects> effects, IGlobalAppSettings appSettings)
            :base(logger,setting)
        {
            // Modes other than "advanced" or "basic" skip the Chroma Studio check and go straight
            // to Set.
            if (setting.Mode == "advanced")
            {
                if (appSettings.GlobalSetting.IsChromaStudioEnabled == false)
                {
                    _logger.Error("PutLightingEffectsCommand: Chroma Studio is disabled, could not apply advance effect");
                    // Set is not called here, _result is true, and Error stays unset.
                    _result = true;
                    return;
                }
            }
            else if (setting.Mode == "basic")
            {
                if (appSettings.GlobalSetting.IsChromaStudioEnabled == true)
                {
                    _logger.Error("PutLightingEffectsCommand: Chroma Studio is enabled, could not apply quick effect");
                    _result = true;
                    return;
                }
            }

            _logger.Info("set lighting " + setting.Mode);
            // Set's boolean result fills _result and decides whether Error is filled.
            bool x = effects.Set(setting);
            _result = x;

            if (!x)
                Error = "set effect failed";
        }

        /// <summary>
        /// Applies the setting without any Chroma Studio check, whatever the mode.
        /// </summary>
        public PutLightingEffectsCommand(ITextLogger logger, LightingEffects setting, IDeviceFeatureResolver<LightingEffects> effects)
            : base(logger,setting)
        {                      
            bool x = effects.Set(setting);
            _result = x;

            if (!x)
                Error = "set effect failed";
        }
    }
}
