/*
 * Declares start, stop and cancel notifications for OTFM lighting, each passing a LightingEffects
 * object. Every notification has an event and a method with that same single parameter, and none
 * carries a device handle.
 */
using Contract.LightingEffectsLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnStartOTFMLightingEffects(LightingEffects effects);
    public delegate void OnStopOTFMLightingEffects(LightingEffects effects);
    public delegate void OnCancelOTFMLightingEffects(LightingEffects effects);

    public interface IOTFMCallback
    {
        event OnStartOTFMLightingEffects OnStartOTFMLightingEffectsEvent;
        event OnStopOTFMLightingEffects OnStopOTFMLightingEffectsEvent;
        event OnCancelOTFMLightingEffects OnCancelOTFMLightingEffectsEvent;
        void StartOTFMLightingEffects(LightingEffects effects);
        void StopOTFMLightingEffects(LightingEffects effects);
        void CancelOTFMLightingEffects(LightingEffects effects);
    }
}
