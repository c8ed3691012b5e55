// Stand-in for Ixtelin.Updater.UpdateStatus and DownloadResult (vendor update client, not in the
// repo): where an optional module is between offered and installed, and how a download ended.
namespace Ixtelin.Updater
{
    public enum UpdateStatus
    {
        NotDownloaded = 0,
        Downloading = 1,
        Paused = 2,
        Downloaded = 3,
        Installed = 4,
    }

    public enum DownloadResult
    {
        Successful = 0,
        Failed = 1,
        Cancelled = 2,
        Paused = 3,
    }
}
