using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewJP
{
    /// <summary>
    /// Charlotte keyboard top view for the Japanese layout (Device.Layout 8).
    /// </summary>
    public partial class CharlotteCustomizeViewJP : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewJP()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
