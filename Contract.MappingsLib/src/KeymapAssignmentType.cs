/*
 * Lists keymap assignment kinds: KeymapSwitch at 0, then Next, Previous, CycleUp and CycleDown
 * numbered 1 to 4.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum KeymapAssignmentType
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        KeymapSwitch = 0,
        [EnumMember]
        Next,
        [EnumMember]
        Previous,
        [EnumMember]
        CycleUp,
        [EnumMember]
        CycleDown,
    }
}
