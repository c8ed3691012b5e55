/*
 * Declares audio notifications for speaker volume and mute, microphone volume and mute,
 * per-channel speaker volume and Dolby state. Each kind has a plain and an SR delegate and event
 * with identical parameters, plus one method that takes those same parameters.
 */
namespace Common.DeviceCallbacks
{
    public delegate void OnSpeakerVolume(long handle, int volume);
    public delegate void OnSpeakerVolumeSR(long handle, int volume);
    public delegate void OnSpeakerMute(long handle, bool isMuted);
    public delegate void OnSpeakerMuteSR(long handle, bool isMuted);
    public delegate void OnMicrophoneVolume(long handle, int volume);
    public delegate void OnMicrophoneVolumeSR(long handle, int volume);
    public delegate void OnMicrophoneMute(long handle, bool isMuted);
    public delegate void OnMicrophoneMuteSR(long handle, bool isMuted);
    /// <summary>
    /// Channel volume adds a string ID ahead of the int volume, so a single event shape serves more
    /// than one ID.
    /// </summary>
    public delegate void OnSpeakerChannelVolume(long handle, string ID, int volume);
    public delegate void OnSpeakerChannelVolumeSR(long handle, string ID, int volume);
    public delegate void OnDolbyStateChanged(long handle, bool state);
    public delegate void OnDolbyStateChangedSR(long handle, bool state);

    public interface IAudioVolumeCallback
    {
        event OnSpeakerVolume SpeakerVolumeEvent;
        event OnSpeakerVolumeSR SpeakerVolumeSREvent;
        event OnSpeakerMute SpeakerMuteEvent;
        event OnSpeakerMuteSR SpeakerMuteSREvent;
        event OnMicrophoneVolume MicrohoneVolumeEvent;
        event OnMicrophoneVolumeSR MicrohoneVolumeSREvent;
        event OnMicrophoneMute MicrophoneMuteEvent;
        event OnMicrophoneMuteSR MicrophoneMuteSREvent;
        event OnSpeakerChannelVolume SpeakerChannelVolumeEvent;
        event OnSpeakerChannelVolumeSR SpeakerChannelVolumeSREvent;
        event OnDolbyStateChanged DolbyStateChangedEvent;
        event OnDolbyStateChangedSR DolbyStateChangedSREvent;
        /// <summary>
        /// Volume arrives as an int and mute as a bool, for speaker and microphone alike; this
        /// contract sets no range on the volume.
        /// </summary>
        void SpeakerVolume(long handle, int volume);
        void SpeakerMute(long handle, bool isMuted);
        void MicrophoneVolume(long handle, int volume);
        void MicrophoneMute(long handle, bool isMuted);
        void SpeakerChannelVolume(long handle, string ID, int volume);
        /// <summary>
        /// DolbyState pairs with the DolbyStateChanged events despite its shorter name.
        /// </summary>
        void DolbyState(long handle, bool state);
    }
}
