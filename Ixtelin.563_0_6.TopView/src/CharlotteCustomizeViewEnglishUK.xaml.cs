using System.Windows.Controls;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Welbevia.CharlotteCustomizeViewEnglishUK
{
    /// <summary>
    /// Charlotte keyboard top view for the English (UK) layout (Device.Layout 6).
    /// </summary>
    public partial class CharlotteCustomizeViewEnglishUK : CharlotteCustomizeViewBase
    {
        public CharlotteCustomizeViewEnglishUK()
        {
            InitializeComponent();
        }

        protected override ItemsControl KeyItems
        {
            get { return KeyList; }
        }
    }
}
