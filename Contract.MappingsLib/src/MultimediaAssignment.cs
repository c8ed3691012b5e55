/*
 * Lists the media and system actions an assignment can trigger. Invalid is -1, and every other
 * member counts up from Stop at 0, so inserting a member shifts all later values.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    /// <summary>
    /// Stop is 0 and NextTrack is 11. Play comes after MuteAll, so it is 9, not adjacent to Pause.
    /// </summary>
    [DataContract]
    public enum MultimediaAssignment
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Stop = 0,
        [EnumMember]
        Pause,
        [EnumMember]
        VolumeDown,
        [EnumMember]
        VolumeUp,
        [EnumMember]
        MuteVolume,
        [EnumMember]
        MicVolumeUp,
        [EnumMember]
        MicVolumeDown,
        [EnumMember]
        MuteMic,
        [EnumMember]
        MuteAll,
        [EnumMember]
        Play,
        [EnumMember]
        PrevTrack,
        [EnumMember]
        NextTrack,
        /// <summary>
        /// The members from BrightnessUp at 12 to OpenCalculator at 24 also count up implicitly, so
        /// EmailLaunch is 16 and OpenMail 23.
        /// </summary>
        [EnumMember]
        BrightnessUp,
        [EnumMember]
        BrightnessDown,
        [EnumMember]
        MediaUnmute,
        [EnumMember]
        HomeBrowserLaunch,
        [EnumMember]
        EmailLaunch,
        [EnumMember]
        ShowDesktop,
        [EnumMember]
        Sleep,
        [EnumMember]
        SettingsMenu,
        [EnumMember]
        Lock,
        [EnumMember]
        Bluray,
        [EnumMember]
        OpenMediaPlayer,
        [EnumMember]
        OpenMail,
        [EnumMember]
        OpenCalculator,
    }
}
