namespace Contract.BatteryLib
{
    using System.Runtime.Serialization;

    /// <summary>
    /// All possible Battery states a finite set
    /// </summary>
    [DataContract]
    public enum BatteryState
    {
        /// <summary>
        /// Invalid is -1 so that zero stays NotCharging; Battery starts in this state.
        /// </summary>
        [EnumMember]
        Invalid = -1,
        [EnumMember]
        NotCharging = 0,
        [EnumMember]
        Charging = 1,
        [EnumMember]
        Error = 2
    }
}
