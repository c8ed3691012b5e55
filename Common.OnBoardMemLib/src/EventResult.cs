namespace Common.OnBoardMemLib
{
    /// <summary>
    /// Result passed with OnBoardMem callback events.
    /// </summary>
    public enum EventResult
    {
        /// <summary>
        /// Operation succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Operation was aborted.
        /// </summary>
        Abort = 1,

        /// <summary>
        /// Operation failed.
        /// </summary>
        Fail = 2,

        /// <summary>
        /// Result is unknown.
        /// </summary>
        Unknown = 3
    }
}
