/*
 * Lists the joystick buttons and the joystick modes as data contract enums that serialize by
 * member name, each with Invalid at -1.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum JoystickButtonAssignment
    {
        [EnumMember]
        Invalid = -1,
        /// <summary>
        /// Numbering is zero-based while the names are one-based, so each value is one less than
        /// its button number: BUTTON01 is 0 and BUTTON24 is 23.
        /// </summary>
        [EnumMember]
        BUTTON01 = 0,
        [EnumMember]
        BUTTON02,
        [EnumMember]
        BUTTON03,
        [EnumMember]
        BUTTON04,
        [EnumMember]
        BUTTON05,
        [EnumMember]
        BUTTON06,
        [EnumMember]
        BUTTON07,
        [EnumMember]
        BUTTON08,
        [EnumMember]
        BUTTON09,
        [EnumMember]
        BUTTON10,
        [EnumMember]
        BUTTON11,
        [EnumMember]
        BUTTON12,
        [EnumMember]
        BUTTON13,
        [EnumMember]
        BUTTON14,
        [EnumMember]
        BUTTON15,
        [EnumMember]
        BUTTON16,
        [EnumMember]
        BUTTON17,
        [EnumMember]
        BUTTON18,
        [EnumMember]
        BUTTON19,
        [EnumMember]
        BUTTON20,
        [EnumMember]
        BUTTON21,
        [EnumMember]
        BUTTON22,
        [EnumMember]
        BUTTON23,
        [EnumMember]
        BUTTON24
    }

    [DataContract]
    public enum JoystickMode
    {
        [EnumMember]
        Invalid = -1,
        /// <summary>
        /// JoystickMode uses the same layout as DPADMode: BUTTON is 0 and DIRECTION is 1.
        /// </summary>
        [EnumMember]
        BUTTON = 0,
        [EnumMember]
        DIRECTION
    }
}
