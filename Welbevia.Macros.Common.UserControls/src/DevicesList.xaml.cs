/*
 * DevicesList is a UserControl whose constructor only calls InitializeComponent, building its
 * element tree from the associated XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for DevicesList.xaml
    /// </summary>
    public partial class DevicesList : UserControl
    {
        public DevicesList()
        {
            InitializeComponent();
        }
    }
}
