using System.Windows.Controls;

namespace Ixtelin.Welbevia.CommonResources.Common
{
    /// <summary>
    /// A tab of RzTabControl (written directly in the plug-ins' XAML, or made by the control for a
    /// bound item); it takes the tab item style of the theme dictionaries.
    /// </summary>
    public class RzTabItem : TabItem
    {
    }
}
