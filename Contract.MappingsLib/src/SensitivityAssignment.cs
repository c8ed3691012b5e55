/*
 * Lists sensitivity assignments as a data contract enum, numbered in declaration order after
 * Invalid at -1.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum SensitivityAssignment
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        DPI_Up = 0,
        [EnumMember]
        DPI_Down,
        [EnumMember]
        DPI_Clutch,
        [EnumMember]
        DPI_OnTheFLy,
        [EnumMember]
        DPI_CycleUp,
        [EnumMember]
        DPI_CycleDown,
        [EnumMember]
        DPI_LOCK,
        [EnumMember]
        DPI_Cycle_Up_Down,
        [EnumMember]
        DPI_Cycle_Down_Up,
        /// <summary>
        /// The axis-specific members follow the DPI_ ones, so IncreaseX is 9 and DecreaseY is 12.
        /// </summary>
        [EnumMember]
        IncreaseX,
        [EnumMember]
        DecreaseX,
        [EnumMember]
        IncreaseY,
        [EnumMember]
        DecreaseY,
    }
}
