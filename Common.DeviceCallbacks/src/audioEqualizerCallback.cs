/*
 * Declares equalizer change notifications that carry only the device handle. There is a plain
 * event and an SR event of the same shape, and one method.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnAudioEqualizerChanged(long handle);
    public delegate void OnAudioEqualizerChangedSR(long handle);

    public interface IAudioEqualizerCallback
    {
        event OnAudioEqualizerChanged AudioEqualizerChangedEvent;
        event OnAudioEqualizerChangedSR AudioEqualizerChangedSREvent;
        void AudioEqualizerChanged(long handle);
    }
}
