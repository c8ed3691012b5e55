using System.Windows.Controls;

namespace Ixtelin.Welbevia.CommonResources.Common
{
    /// <summary>
    /// The client's tab control (the top tab menu, the plug-ins' sub tabs). Items that are not tabs
    /// themselves are shown in RzTabItem containers.
    /// </summary>
    public class RzTabControl : TabControl
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new RzTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabItem;
        }
    }
}
