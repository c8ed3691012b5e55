namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// What the main window sets on a plug-in's content when it shows it: the sub tab to open, whether
    /// it is the first time the plug-in is shown, and whether it is shown by back/forward navigation
    /// (UtilityFunctions.BackForward as an int; -1 when it is not), the mouse state the window resets,
    /// and the grid to open (plug-ins without grids ignore it).
    /// </summary>
    public interface CommonNavigationalPropertiesInterface
    {
        int SelectedTab { set; }

        bool IsFirstRun { get; set; }

        int IsBackForward { get; set; }

        bool IsMouseDown { get; set; }

        bool IsMouseUp { get; set; }

        string SelectedGrid { set; }
    }
}
