namespace Ixtelin.Welbevia.Performance
{
    /// <summary>
    /// Which change a queued call to the service carries. Performance keeps one queue per value,
    /// so a burst of one kind of change (wheel notches on the fan slider) collapses to the newest,
    /// while changes of different kinds do not replace each other.
    /// </summary>
    public enum PerformanceCallType
    {
        Mode,
        UltrabookFanMode,
        BalancedFanMode,
        ProductivityFanMode,
        GamingFanMode,
        UltrabookFanRpm,
        BalancedFanRpm,
        ProductivityFanRpm,
        GamingFanRpm
    }
}
