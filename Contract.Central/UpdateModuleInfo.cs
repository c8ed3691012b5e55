/*
 * Carries one updater module's display and download details to the UI through the data contract,
 * serialized in the fixed member order 1 to 9. The parameterless constructor gives every string
 * empty text, while the full constructor takes each value exactly as it is passed.
 */
using System;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// A module offered by or installed through the updater, copied from the updater's own module
    /// type so the hubs can hand it to the UI.
    /// </summary>
    [Serializable, DataContract]
    public class UpdateModuleInfo
    {
        [DataMember(Order = 1)]
        public string DisplayName { get; set; }

        [DataMember(Order = 2)]
        public string Description { get; set; }

        [DataMember(Order = 3)]
        public string LocalizedDescription { get; set; }

        /// <summary>Size as text for display, e.g. "12 MB".</summary>
        [DataMember(Order = 4)]
        public string DisplaySize { get; set; }

        [DataMember(Order = 5)]
        public string ModuleVersion { get; set; }

        [DataMember(Order = 6)]
        public string ReleaseNotes { get; set; }

        [DataMember(Order = 7)]
        public bool IsVisible { get; set; }

        [DataMember(Order = 8)]
        public bool Mandatory { get; set; }

        [DataMember(Order = 9)]
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Empty strings here keep ToString and readers of the text fields from seeing null.
        /// IsVisible and Mandatory stay false.
        /// </summary>
        public UpdateModuleInfo()
        {
            DisplayName = string.Empty;
            Description = string.Empty;
            LocalizedDescription = string.Empty;
            DisplaySize = string.Empty;
            ModuleVersion = string.Empty;
            ReleaseNotes = string.Empty;
            DownloadUrl = string.Empty;
        }

        /// <summary>
        /// Assigns each argument as given, so a null string stays null, unlike in the parameterless
        /// constructor.
        /// </summary>
        public UpdateModuleInfo(string displayName, string description, string localizedDescription, string displaySize,
            string moduleVersion, string releaseNotes, bool isVisible, bool mandatory, string downloadUrl)
        {
            DisplayName = displayName;
            Description = description;
            LocalizedDescription = localizedDescription;
            DisplaySize = displaySize;
            ModuleVersion = moduleVersion;
            ReleaseNotes = releaseNotes;
            IsVisible = isVisible;
            Mandatory = mandatory;
            DownloadUrl = downloadUrl;
        }

        /// <summary>
        /// Shows only the name and version; the other fields are left out of this text.
        /// </summary>
        public override string ToString()
        {
            return "UpdateModule: " + DisplayName + " Version: " + ModuleVersion;
        }
    }
}
