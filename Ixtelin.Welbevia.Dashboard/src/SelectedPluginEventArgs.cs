using System;

namespace Ixtelin.Welbevia.Dashboard
{
    /// <summary>
    /// What CtlDashboard.PluginSelected tells its subscribers when a plug-in tile is clicked: the
    /// plug-in's name. The dashboard has already made that plug-in the tab menu's current one.
    /// </summary>
    public class SelectedPluginEventArgs : EventArgs
    {
        public string SelectedPlugin { get; set; }
    }
}
