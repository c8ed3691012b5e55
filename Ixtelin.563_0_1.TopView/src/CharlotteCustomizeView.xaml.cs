using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeView
{
    /// <summary>
    /// Charlotte keyboard top view for the English (US) layout (Device.Layout 1).
    /// </summary>
    public partial class CharlotteCustomizeView : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeView()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
