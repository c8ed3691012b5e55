/*
 * Forwards equalizer-change callbacks for a device handle to two events, the plain one first, then
 * the SR one; unsubscribed events are skipped.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class AudioEqualizerCallbackHandler: IAudioEqualizerCallback
    {
        public event OnAudioEqualizerChanged AudioEqualizerChangedEvent;
        public event OnAudioEqualizerChangedSR AudioEqualizerChangedSREvent;

        public void AudioEqualizerChanged(long handle)
        {
            AudioEqualizerChangedEvent?.Invoke(handle);
            AudioEqualizerChangedSREvent?.Invoke(handle);
        }
    }
}
