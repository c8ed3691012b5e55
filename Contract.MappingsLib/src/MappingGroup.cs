/*
 * Lists the mapping groups as a data contract enum, numbered in declaration order from Disable at
 * 0 to HypershiftMapping at 17.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum MappingGroup
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Disable = 0,
        [EnumMember]
        Mouse,
        [EnumMember]
        Keyboard,
        [EnumMember]
        Sensitivity,
        [EnumMember]
        Macro,
        [EnumMember]
        Profile,
        [EnumMember]
        Launch,
        [EnumMember]
        Interdevice,
        [EnumMember]
        Keymap,
        [EnumMember]
        Joystick,
        [EnumMember]
        Gamepad,
        [EnumMember]
        Multimedia,
        [EnumMember]
        Win8Charms,
        [EnumMember]
        Win8Shortcuts,
        [EnumMember]
        TextBlock,
        /// <summary>
        /// HyperShift is 15 and is a separate member from HypershiftMapping at 17, whose name also
        /// differs in letter case.
        /// </summary>
        [EnumMember]
        HyperShift,
        [EnumMember]
        Lightpac,
        [EnumMember]
        HypershiftMapping,
    }
}
