/*
 * Defines the mouse side of the mapping contract: MouseAssignment lists the actions a mouse-type
 * assignment can perform, and MouseInput lists the physical buttons that can be bound. Each has
 * Invalid = -1, and every member after it takes an implicit value counting up from 0, so inserting
 * or reordering a member renumbers all later ones. ScrollUp and ScrollDown exist in both enums
 * with different values, 6 and 7 here against 9 and 10 in MouseInput.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    /// <summary>
    /// What a mouse-type assignment does. Click is 0 and ScrollRight is 11.
    /// </summary>
    [DataContract]
    public enum MouseAssignment
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Click = 0,
        [EnumMember]
        Menu,
        [EnumMember]
        ScrollClick,
        [EnumMember]
        Previous,
        [EnumMember]
        Next,
        [EnumMember]
        DoubleClick,
        [EnumMember]
        ScrollUp,
        [EnumMember]
        ScrollDown,
        [EnumMember]
        RepeatScrollUp,
        [EnumMember]
        RepeatScrollDown,
        [EnumMember]
        ScrollLeft,
        [EnumMember]
        ScrollRight,
        /// <summary>
        /// DpiCycle is 12 and DpiLoop 13, while MouseDpiCycleUp and MouseDpiCycleDown are separate
        /// members at 15 and 16. These entries have no explicit Value, so the data contract
        /// serializes their member names.
        /// </summary>
        [EnumMember]
        DpiCycle,
        [EnumMember]
        DpiLoop,
        [EnumMember]
        MouseScrollLock,
        [EnumMember]
        MouseDpiCycleUp,
        [EnumMember]
        MouseDpiCycleDown,
        [EnumMember]
        MouseCyclePollingRateUp,
        [EnumMember]
        MouseCyclePollingRateDown,
    }

    /// <summary>
    /// Physical mouse buttons. LeftClick is 0, ThumbGrid01 is 11, ThumbGrid12 is 22 and
    /// RightSideRear is 26.
    /// </summary>
    [DataContract]
    public enum MouseInput
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        LeftClick = 0,
        [EnumMember]
        RightClick,
        [EnumMember]
        ScrollButton,
        /// <summary>
        /// Button4 has the value 3, since it comes after ScrollButton at 2, so the digit in a
        /// Button name does not match its stored integer.
        /// </summary>
        [EnumMember]
        Button4,
        [EnumMember]
        Button5,
        [EnumMember]
        Button6,
        [EnumMember]
        Button7,
        [EnumMember]
        CentreFront,
        [EnumMember]
        CentreRear,
        [EnumMember]
        ScrollUp,
        [EnumMember]
        ScrollDown,
        [EnumMember]
        ThumbGrid01,
        [EnumMember]
        ThumbGrid02,
        [EnumMember]
        ThumbGrid03,
        [EnumMember]
        ThumbGrid04,
        [EnumMember]
        ThumbGrid05,
        [EnumMember]
        ThumbGrid06,
        [EnumMember]
        ThumbGrid07,
        [EnumMember]
        ThumbGrid08,
        [EnumMember]
        ThumbGrid09,
        [EnumMember]
        ThumbGrid10,
        [EnumMember]
        ThumbGrid11,
        [EnumMember]
        ThumbGrid12,
        [EnumMember]
        LeftClickFront,
        [EnumMember]
        LeftClickRear,
        [EnumMember]
        RightSideFront,
        [EnumMember]
        RightSideRear

    }
}
