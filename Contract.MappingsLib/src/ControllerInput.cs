/*
 * Names controller inputs as enum members marked with EnumMember, so the data contract serializer
 * can write and read each one by name.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum ControllerInput
    {
        /// <summary>
        /// Invalid is -1, outside the 0 to 15 range of real inputs, so it can mark an unset input.
        /// </summary>
        [EnumMember]
        Invalid = -1,

        [EnumMember]
        Start = 0,
        [EnumMember]
        Select = 1,

        [EnumMember]
        A = 2,
        [EnumMember]
        B = 3,
        [EnumMember]
        X = 4,
        [EnumMember]
        Y = 5,

        [EnumMember]
        JoystickLeft = 6,
        [EnumMember]
        JoystickRight = 7,

        [EnumMember]
        TriggerLeft = 8,
        [EnumMember]
        TriggerRight = 9,

        [EnumMember]
        BumperLeft = 10,
        [EnumMember]
        BumperRight = 11,

        [EnumMember]
        Left = 12,
        [EnumMember]
        Up = 13,
        [EnumMember]
        Right = 14,
        [EnumMember]
        Down = 15
    }
}
