using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewKOR
{
    /// <summary>
    /// Charlotte keyboard top view for the Korean layout (Device.Layout 9).
    /// </summary>
    public partial class CharlotteCustomizeViewKOR : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewKOR()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
