// Stand-in for the module download/install event arguments of Ixtelin.Updater.UpdateClient (vendor
// update client, not in the repo), with the members the UI's handlers read (210 UpdateClientUI).
using System;

namespace Ixtelin.Updater
{
    /// <summary>Tag is the module name the download was started for.</summary>
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(string tag, long bytesReceived, long bytesTotal)
        {
            Tag = tag;
            BytesReceived = bytesReceived;
            BytesTotal = bytesTotal;
        }

        public string Tag { get; }

        public long BytesReceived { get; }

        public long BytesTotal { get; }
    }

    public class DownloadCompleteEventArgs : EventArgs
    {
        public DownloadCompleteEventArgs(string tag, DownloadResult result)
        {
            Tag = tag;
            Result = result;
        }

        public string Tag { get; }

        public DownloadResult Result { get; }
    }

    public class ModuleInstallStartEventArgs : EventArgs
    {
        public ModuleInstallStartEventArgs(string moduleName)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; }
    }

    public class ModuleInstallCompleteEventArgs : EventArgs
    {
        public ModuleInstallCompleteEventArgs(string moduleName, InstallResult result)
        {
            ModuleName = moduleName;
            Result = result;
        }

        public string ModuleName { get; }

        public InstallResult Result { get; }
    }

    public class ModuleUninstallStartEventArgs : EventArgs
    {
        public ModuleUninstallStartEventArgs(string moduleName)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; }
    }
}
