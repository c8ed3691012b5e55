/*
 * Relays brightness reports through two separate entry points: BrightnessChange passes a signed
 * delta only to BrightnessChangeEvent, while BrightnessChangeSR passes an unsigned value only to
 * BrightnessChangeSREvent.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class BrightnessCallback : IBrightnessCallback
    {
        public event OnBrightnessChange BrightnessChangeEvent;
        public event OnBrightnessChangeSR BrightnessChangeSREvent;

        public void BrightnessChange(long handle, int delta)
        {
            BrightnessChangeEvent?.Invoke(handle, delta);
        }

        public void BrightnessChangeSR(long handle, uint value)
        {
            BrightnessChangeSREvent?.Invoke(handle, value);
        }
    }
}
