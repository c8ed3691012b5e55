/*
 * Names six joystick axes, X at 0 through RZ at 5, and the two movement directions along an axis,
 * Increase at 0 and Decrease at 1.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum JoysticAxis
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        X = 0,
        [EnumMember]
        Y,
        [EnumMember]
        Z,
        [EnumMember]
        RX,
        [EnumMember]
        RY,
        [EnumMember]
        RZ
    }

    [DataContract]
    public enum JoysticMovement
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Increase = 0,
        [EnumMember]
        Decrease
    }
}
