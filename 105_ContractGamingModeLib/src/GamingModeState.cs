using System.Runtime.Serialization;

namespace Contract.GamingModeLib
{
    /// <summary>
    /// Off is zero, so an unset or default value reads as Off; Invalid is set apart at -1.
    /// </summary>
    public enum GamingModeState
    {
        [EnumMember]
        Invalid = -1,

        [EnumMember]
        Off = 0,

        [EnumMember]
        On = 1,

        [EnumMember]
        GameLaunched = 2
    }
}
