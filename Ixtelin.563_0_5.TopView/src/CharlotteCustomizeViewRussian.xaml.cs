using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewRussian
{
    /// <summary>
    /// Charlotte keyboard top view for the Russian layout (Device.Layout 5).
    /// </summary>
    public partial class CharlotteCustomizeViewRussian : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewRussian()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
