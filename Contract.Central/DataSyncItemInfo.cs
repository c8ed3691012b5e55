using System;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// One setting item taking part in a sync: reported in sync progress and passed back to
    /// resolve a conflict.
    /// </summary>
    [Serializable, DataContract]
    public class DataSyncItemInfo
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public SyncActionEnum Action { get; set; }

        public DataSyncItemInfo()
        {
            Name = string.Empty;
        }

        public override string ToString()
        {
            return "DataSyncItem: " + Name + " Action: " + Action;
        }
    }
}
