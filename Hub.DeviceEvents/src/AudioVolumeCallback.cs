/*
 * Relays audio callbacks for a device handle to paired events: speaker and microphone volume and
 * mute, per-channel speaker volume, and Dolby state. Each callback method raises its plain event
 * first and then its SR event with the same arguments, so a listener on both sees identical values
 * in that order. An event with no subscribers is skipped through the null-conditional call, and no
 * state is kept between calls.
 */
using Common.DeviceCallbacks;
using Common.Internal;

namespace Hub.DeviceEvents
{
    public class AudioVolumeCallback: IAudioVolumeCallback
    {
        public event OnSpeakerVolume SpeakerVolumeEvent;
        public event OnSpeakerVolumeSR SpeakerVolumeSREvent;
        public event OnSpeakerMute SpeakerMuteEvent;
        public event OnSpeakerMuteSR SpeakerMuteSREvent;
        public event OnMicrophoneVolume MicrohoneVolumeEvent;
        public event OnMicrophoneVolumeSR MicrohoneVolumeSREvent;
        public event OnMicrophoneMute MicrophoneMuteEvent;
        public event OnMicrophoneMuteSR MicrophoneMuteSREvent;
        public event OnSpeakerChannelVolume SpeakerChannelVolumeEvent;
        public event OnSpeakerChannelVolumeSR SpeakerChannelVolumeSREvent;
        public event OnDolbyStateChanged DolbyStateChangedEvent;
        public event OnDolbyStateChangedSR DolbyStateChangedSREvent;

        /// <summary>
        /// Volume is passed through unchanged; no range is checked or clamped here.
        /// </summary>
        public void SpeakerVolume(long handle, int volume)
        {
            SpeakerVolumeEvent?.Invoke(handle, volume);
            SpeakerVolumeSREvent?.Invoke(handle, volume);
        }

        public void SpeakerMute(long handle, bool isMuted)
        {
            SpeakerMuteEvent?.Invoke(handle, isMuted);
            SpeakerMuteSREvent?.Invoke(handle, isMuted);
        }

        public void MicrophoneVolume(long handle, int volume)
        {
            MicrohoneVolumeEvent?.Invoke(handle, volume);
            MicrohoneVolumeSREvent?.Invoke(handle, volume);
        }

        public void MicrophoneMute(long handle, bool isMuted)
        {
            MicrophoneMuteEvent?.Invoke(handle, isMuted);
            MicrophoneMuteSREvent?.Invoke(handle, isMuted);
        }

        /// <summary>
        /// ID picks the speaker channel and is forwarded as given, null included.
        /// </summary>
        public void SpeakerChannelVolume(long handle, string ID, int volume)
        {
            SpeakerChannelVolumeEvent?.Invoke(handle, ID, volume);
            SpeakerChannelVolumeSREvent?.Invoke(handle, ID, volume);
        }

        /// <summary>
        /// Raises the DolbyStateChanged pair; state is forwarded unchanged.
        /// </summary>
        public void DolbyState(long handle, bool state)
        {
            DolbyStateChangedEvent?.Invoke(handle, state);
            DolbyStateChangedSREvent?.Invoke(handle, state);
        }
    }
}
