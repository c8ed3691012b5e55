// Stand-in for Ixtelin.Updater.UpdateModule (vendor update client, not in the repo): one module the
// update server offers, as read from its manifest.
namespace Ixtelin.Updater
{
    public partial class UpdateModule
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string LocalizedDescription { get; set; }
        /// <summary>Size as text for display, e.g. "1.5 MB".</summary>
        public string DisplaySize { get; set; }
        public string ModuleVersion { get; set; }
        public string ReleaseNotes { get; set; }
        public bool IsVisible { get; set; }
        public bool Mandatory { get; set; }
        public string DownloadUrl { get; set; }
    }
}
