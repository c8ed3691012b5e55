using Ixtelin.Welbevia.Common;
using System.Windows.Controls;

namespace Ixtelin.ValtaRio.UI
{
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// How the main window reached this page (UtilityFunctions.BackForward as an int; -1, as set
        /// by the constructor and InitializePlugin, when it was not back/forward navigation).
        /// </summary>
        public int IsBackForward
        {
            get
            {
                return isBackForward;
            }
            set
            {
                isBackForward = value;
            }
        }
    }
}
