/*
 * Declares audio input source change notifications carrying a device handle and an
 * InputSourceMode. There is a plain event and an SR event of the same shape, plus one method.
 */
using Contract.Audio.InputSourceLib;

namespace Common.DeviceCallbacks
{
    public delegate void OnAudioInputSouceChanged(long handle, InputSourceMode mode);
    public delegate void OnAudioInputSouceChangedSR(long handle, InputSourceMode mode);

    public interface IAudioInputSourceCallback
    {
        event OnAudioInputSouceChanged AudioInputSouceChangedEvent;
        event OnAudioInputSouceChangedSR AudioInputSouceChangedSREvent;
        void AudioInputSourceChanged(long handle, InputSourceMode mode);
    }
}
