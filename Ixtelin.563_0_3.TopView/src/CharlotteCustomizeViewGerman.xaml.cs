using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewGerman
{
    /// <summary>
    /// Charlotte keyboard top view for the German layout (Device.Layout 3).
    /// </summary>
    public partial class CharlotteCustomizeViewGerman : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewGerman()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
