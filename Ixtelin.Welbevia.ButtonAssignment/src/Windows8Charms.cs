/*
 * Supplies the Windows8Charms user control as a button-assignment screen. The wrapper class
 * creates one panel in its constructor and returns that same instance on every call, while the
 * control's own GetUiContent builds a new one.
 */
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public class RzWindows8CharmsUI : BtnAssignmentScreenInterface
    {
        private Windows8Charms _Panel;

        public RzWindows8CharmsUI()
        {
            _Panel = new Windows8Charms();
        }

        public UserControl GetUiContent()
        {
            return this._Panel;
        }
    }

    /// <summary>
    /// Interaction logic for Windows8Charms.xaml
    /// </summary>
    public partial class Windows8Charms : UserControl, BtnAssignmentScreenInterface
    {
        public Windows8Charms()
        {
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Creates a new, freshly initialized control instead of returning this one, so each
            // call yields a separate panel.
            return new Windows8Charms();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
