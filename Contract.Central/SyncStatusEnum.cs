namespace Contract.Central
{
    /// <summary>
    /// Outcome of a settings sync, raised with the sync-complete event and relayed to the UI.
    /// Two naming styles are in use by the clients; Success and SUCCESS are the same status.
    /// </summary>
    public enum SyncStatusEnum
    {
        SUCCESS = 0,
        Success = SUCCESS,
        BATCH_SUCCESS = 1,
        COMPLETE = 2,
        AlreadySynced = 3,
        NoChanges = 4,
        InProgress = 5,
        ServerBusy = 6,
        SERVER_ERROR = 7,
        InvalidToken = 8,
        UPDATE_REQUIRED = 9,
        DEVICE_NOT_CONFIGURED = 10,
        ERROR = 11,
    }
}
