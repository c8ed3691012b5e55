/*
 * Defines combinable extended-key flags whose two bits, 4 and 8, OR together to 12.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    [Flags]
    public enum ExtendedKey
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Extended_00 = 1 << 2,
        [EnumMember]
        Extended_01 = 1 << 3,
    }
}
