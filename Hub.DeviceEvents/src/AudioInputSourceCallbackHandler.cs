/*
 * Fans out each audio input source change, carrying the device handle and mode, to
 * AudioInputSouceChangedEvent and then AudioInputSouceChangedSREvent; an event with no subscribers
 * is skipped.
 */
using Common.DeviceCallbacks;
using Contract.Audio.InputSourceLib;

namespace Hub.DeviceEvents
{
    public class AudioInputSourceCallbackHandler : IAudioInputSourceCallback
    {
        public event OnAudioInputSouceChanged AudioInputSouceChangedEvent;
        public event OnAudioInputSouceChangedSR AudioInputSouceChangedSREvent;

        public void AudioInputSourceChanged(long handle, InputSourceMode mode)
        {
            AudioInputSouceChangedEvent?.Invoke(handle, mode);
            AudioInputSouceChangedSREvent?.Invoke(handle, mode);
        }
    }
}
