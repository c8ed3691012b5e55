using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewCHT
{
    /// <summary>
    /// Charlotte keyboard top view for the Traditional Chinese layout (Device.Layout 10).
    /// </summary>
    public partial class CharlotteCustomizeViewCHT : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewCHT()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
