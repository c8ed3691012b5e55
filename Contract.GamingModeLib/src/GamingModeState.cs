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
        GameLaunched = 2,

        // Used by 065 (a blacked-out state that device notices must not override) and 334
        // (restore the state held before): no earlier member means either.
        [EnumMember]
        Blackout = 3,

        [EnumMember]
        Previous = 4
    }
}
