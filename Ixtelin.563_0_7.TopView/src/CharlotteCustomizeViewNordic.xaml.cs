using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewNordic
{
    /// <summary>
    /// Charlotte keyboard top view for the Nordic layout (Device.Layout 7).
    /// </summary>
    public partial class CharlotteCustomizeViewNordic : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewNordic()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
