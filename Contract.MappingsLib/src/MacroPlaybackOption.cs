/*
 * Lists macro playback options as a data contract enum. After Invalid at -1, they number in
 * declaration order from Once at 0 to Loop at 7.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum MacroPlaybackOption
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        Once = 0,
        [EnumMember]
        NTimes,
        [EnumMember]
        ContinuousToggle,
        [EnumMember]
        ContinuousHeld,
        [EnumMember]
        Sequence,
        [EnumMember]
        HoldAndRepeat,
        [EnumMember]
        WhilePressed,
        [EnumMember]
        Loop,
    }
}
