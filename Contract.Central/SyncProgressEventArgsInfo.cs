using System;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// Progress of a running sync; the sync is done when CompleteItems equals TotalItems.
    /// </summary>
    [Serializable, DataContract]
    public class SyncProgressEventArgsInfo
    {
        /// <summary>The item being synced now.</summary>
        [DataMember(Order = 1)]
        public DataSyncItemInfo CurrentItem { get; set; }

        [DataMember(Order = 2)]
        public int CompleteItems { get; set; }

        [DataMember(Order = 3)]
        public int TotalItems { get; set; }

        public SyncProgressEventArgsInfo()
        {
            CurrentItem = new DataSyncItemInfo();
        }
    }
}
