/*
 * Lists the inter-device assignment kinds as a data contract enum, with SwitchProfile at 0 and
 * SwitchKeymap at 5 after the Invalid sentinel.
 */
using System.Runtime.Serialization;

namespace Contract.MappingsLib
{
    [DataContract]
    public enum InterDeviceType
    {
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        SwitchProfile = 0,
        [EnumMember]
        SensitivityClutch,
        [EnumMember]
        SensitivityStageUp,
        [EnumMember]
        SensitivityStageDown,
        [EnumMember]
        SensitivityOnTheFly,
        [EnumMember]
        SwitchKeymap,
    }
}
