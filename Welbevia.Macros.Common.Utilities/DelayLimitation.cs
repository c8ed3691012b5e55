namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// The range of a macro delay in milliseconds: not negative, and at most what the delay boxes
    /// take (three digits of seconds with two decimals, 999.99 s).
    /// </summary>
    public static class DelayLimitation
    {
        public const int MinDelay = 0;
        public const int MaxDelay = 999990;

        /// <summary>The delay brought into range, e.g. -5 gives 0 and 1,200,000 gives 999,990.</summary>
        public static int Validate(int delay)
        {
            if (delay < MinDelay)
                return MinDelay;
            if (delay > MaxDelay)
                return MaxDelay;
            return delay;
        }
    }
}
