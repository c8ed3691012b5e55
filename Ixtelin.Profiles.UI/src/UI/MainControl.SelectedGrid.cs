namespace Ixtelin.ValtaRio.UI
{
    using System.Windows.Controls;
    using Ixtelin.Welbevia.Common;

    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// The page has no grids to open; the main window's choice is ignored, as 351 and 188 do.
        /// </summary>
        public string SelectedGrid
        {
            set { }
        }
    }
}
