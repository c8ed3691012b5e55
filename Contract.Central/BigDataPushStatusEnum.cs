namespace Contract.Central
{
    /// <summary>
    /// Result of pushing collected usage data files to the account service; 0 means pushed.
    /// </summary>
    public enum BigDataPushStatusEnum
    {
        /// <summary>The push failed, or the service was not available.</summary>
        Failed = 1,
    }
}
