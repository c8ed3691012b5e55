using System.Windows.Controls;

namespace Ixtelin.Welbevia.LS.PluginView
{
    public partial class PluginView : UserControl
    {
    }
}
