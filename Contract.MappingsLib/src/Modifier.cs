/*
 * Defines combinable modifier flags with one bit each; for example, Left_Ctrl with Left_Shift is 4
 * + 8 = 12.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    [Flags]
    public enum Modifier
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Extended_Key = 1 << 0,
        [EnumMember]
        Left_Alt = 1 << 1,
        [EnumMember]
        Left_Ctrl = 1 << 2,
        [EnumMember]
        Left_Shift = 1 << 3,
        /// <summary>
        /// This member has no EnumMember attribute, so it is left out of the data contract, and
        /// DataContractSerializer cannot write a value that has this bit set.
        /// </summary>
        Extended_Keys1 = 1 << 4, //Internal only, not used for modifier
        [EnumMember]
        Right_Alt = 1 << 5,
        [EnumMember]
        Right_Ctrl = 1 << 6,
        [EnumMember]
        Right_Shift = 1 << 7,
        [EnumMember]
        Left_Win = 1 << 8,
        [EnumMember]
        No_Repeat = 1 << 9,
        [EnumMember]
        FN = 1 << 10,
    }
}
