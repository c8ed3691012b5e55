/*
 * Declares brightness notifications in two forms: the plain form carries a signed int delta and
 * the SR form carries an unsigned value, and each form has its own method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnBrightnessChange(long handle, int delta);
    public delegate void OnBrightnessChangeSR(long handle, uint value);

    public interface IBrightnessCallback
    {
        event OnBrightnessChange BrightnessChangeEvent;
        event OnBrightnessChangeSR BrightnessChangeSREvent;
        void BrightnessChange(long handle, int delta);
        void BrightnessChangeSR(long handle, uint value);
    }
}
