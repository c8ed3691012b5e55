/*
 * Declares the data-contract enum of Windows 8 charm, snap, zoom and swipe actions, with Invalid
 * as a value outside the counted range.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    /// <summary>
    /// CycleApps is 0 and Setting is 12. Names such as SnappAppDown are serialized as spelled, so
    /// renaming breaks exchanged data.
    /// </summary>
    [DataContract]
    public enum Windows8CharmsAssignment
    {
        /// <summary>
        /// Set apart at -1, so an enum left at its zero default reads as CycleApps, not Invalid.
        /// </summary>
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        CycleApps = 0,
        /// <summary>
        /// Numbered implicitly as 1; inserting a member anywhere after CycleApps shifts the integer
        /// value of every member below it.
        /// </summary>
        [EnumMember]
        SnapApp,
        [EnumMember]
        SnapAppLeft,
        [EnumMember]
        SnapAppRight,
        [EnumMember]
        SnapAppUp,
        [EnumMember]
        SnappAppDown,
        [EnumMember]
        TakeScreenShot,
        [EnumMember]
        AppBar,
        [EnumMember]
        Search,
        [EnumMember]
        Share,
        [EnumMember]
        Start,
        [EnumMember]
        Device,
        [EnumMember]
        Setting,
        [EnumMember]
        LockPc,
        [EnumMember]
        AllChamrs,
        [EnumMember]
        StartScreen,
        [EnumMember]
        HideWindow,
        [EnumMember]
        ZoomIn,
        [EnumMember]
        ZoomComplete,
        [EnumMember]
        Zoom,
        [EnumMember]
        Favorites,
        [EnumMember]
        PinchIn,
        [EnumMember]
        PinchOut,
        [EnumMember]
        SwipeDown,
        [EnumMember]
        SwipeLeft,
        [EnumMember]
        SwipeRight,
        [EnumMember]
        SwipeUp,
        /// <summary>
        /// Ends the sequence at 27, the last of the 28 values counted up from CycleApps.
        /// </summary>
        [EnumMember]
        ZoomOut,
    }
}
