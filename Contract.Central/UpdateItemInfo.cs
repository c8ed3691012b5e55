using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// An available update (a product with the modules it brings), copied from the updater's own
    /// item type so the hubs can hand it to the UI.
    /// </summary>
    [Serializable, DataContract]
    public class UpdateItemInfo
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string IconPath { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public string CurrentVersion { get; set; }

        [DataMember(Order = 5)]
        public DateTime Date { get; set; }

        /// <summary>Size in bytes.</summary>
        [DataMember(Order = 6)]
        public long Size { get; set; }

        /// <summary>Size as text for display, e.g. "12 MB".</summary>
        [DataMember(Order = 7)]
        public string DisplaySize { get; set; }

        [DataMember(Order = 8)]
        public List<UpdateModuleInfo> Modules { get; set; }

        public UpdateItemInfo()
        {
            Name = string.Empty;
            IconPath = string.Empty;
            Description = string.Empty;
            CurrentVersion = string.Empty;
            DisplaySize = string.Empty;
            Modules = new List<UpdateModuleInfo>();
        }

        public UpdateItemInfo(string name, string iconPath, string description, string currentVersion, DateTime date,
            long size, string displaySize, List<UpdateModuleInfo> modules)
        {
            Name = name;
            IconPath = iconPath;
            Description = description;
            CurrentVersion = currentVersion;
            Date = date;
            Size = size;
            DisplaySize = displaySize;
            Modules = modules ?? new List<UpdateModuleInfo>();
        }

        public override string ToString()
        {
            return "UpdateItem: " + Name + " Version: " + CurrentVersion + " Modules: " + Modules.Count;
        }
    }
}
