/*
 * DeviceBinding's constructor only calls InitializeComponent, which builds the control's element
 * tree from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for DeviceBinding.xaml
    /// </summary>
    public partial class DeviceBinding : UserControl
    {
        public DeviceBinding()
        {
            InitializeComponent();
        }
    }
}
