using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewFrench
{
    /// <summary>
    /// Charlotte keyboard top view for the French layout (Device.Layout 4).
    /// </summary>
    public partial class CharlotteCustomizeViewFrench : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewFrench()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
