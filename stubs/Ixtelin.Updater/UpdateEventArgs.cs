// Stand-in for the event arguments of Ixtelin.Updater.UpdateClient (vendor update client, not in
// the repo), with the members their handlers read.
using System;
using System.Collections.Generic;

namespace Ixtelin.Updater
{
    /// <summary>
    /// Raised by CheckForUpdates when the server has updates: one item per product.
    /// </summary>
    public class UpdatesAvailableEventArgs : EventArgs
    {
        public UpdatesAvailableEventArgs(List<UpdateItem> updates)
        {
            Updates = updates;
        }

        public List<UpdateItem> Updates { get; }
    }

    /// <summary>
    /// Raised before the updater installs: programs are to let go of what it replaces.
    /// </summary>
    public class PrepareForUpdateEventArgs : EventArgs
    {
    }

    public class ModuleUninstallCompleteEventArgs : EventArgs
    {
        public ModuleUninstallCompleteEventArgs(string moduleName, InstallResult result)
        {
            ModuleName = moduleName;
            Result = result;
        }

        public string ModuleName { get; }

        public InstallResult Result { get; }
    }
}
