namespace Contract.Central
{
    /// <summary>
    /// What a sync does with one item; MERGE items are frequent and not logged by the hub.
    /// </summary>
    public enum SyncActionEnum
    {
        MERGE = 0,
    }
}
