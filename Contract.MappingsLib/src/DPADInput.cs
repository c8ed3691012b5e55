/*
 * Defines the directional-pad inputs and the two modes their names are grouped by, both as data
 * contract enums with an Invalid sentinel at -1.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum DPADInput
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        BUTTON_UP = 0,
        [EnumMember]
        BUTTON_DOWN = 1,
        [EnumMember]
        BUTTON_LEFT = 2,
        [EnumMember]
        BUTTON_RIGHT = 3,
        [EnumMember]
        BUTTON_UPLEFT = 4,
        [EnumMember]
        BUTTON_UPRIGHT = 5,
        [EnumMember]
        BUTTON_DOWNLEFT = 6,
        [EnumMember]
        BUTTON_DOWNRIGHT = 7,
        /// <summary>
        /// The DIRECTION_ members start at 8, so their values follow the eight BUTTON_ values, 0
        /// through 7, without overlap.
        /// </summary>
        [EnumMember]
        DIRECTION_UP = 8,
        [EnumMember]
        DIRECTION_DOWN = 9,
        [EnumMember]
        DIRECTION_LEFT = 10,
        [EnumMember]
        DIRECTION_RIGHT = 11,
    }

    [DataContract]
    public enum DPADMode
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        BUTTON = 0,
        [EnumMember]
        DIRECTION,
    }
}
