/*
 * Relays OTFM lighting effects to subscribers: start, stop and cancel each raise their own event
 * with the LightingEffects object passed unchanged. No state is kept here, so the three methods
 * may be called in any order. A call with no subscriber does nothing.
 */
using Common.DeviceCallbacks;
using Contract.LightingEffectsLib;

namespace Hub.DeviceEvents
{
    public class OTFMCallback : IOTFMCallback
    {
        public event OnStartOTFMLightingEffects OnStartOTFMLightingEffectsEvent;
        public event OnStopOTFMLightingEffects OnStopOTFMLightingEffectsEvent;
        public event OnCancelOTFMLightingEffects OnCancelOTFMLightingEffectsEvent;

        public void StartOTFMLightingEffects(LightingEffects effects)
        {
            OnStartOTFMLightingEffectsEvent?.Invoke(effects);
        }

        public void StopOTFMLightingEffects(LightingEffects effects)
        {
            OnStopOTFMLightingEffectsEvent?.Invoke(effects);
        }

        public void CancelOTFMLightingEffects(LightingEffects effects)
        {
            OnCancelOTFMLightingEffectsEvent?.Invoke(effects);
        }
    }
}
