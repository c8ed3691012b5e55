/*
 * Exposes a DefaultButtonAssignment control through the screen interface: the control's own
 * GetUiContent builds a new instance on each call, while RzDefaultUI returns the one instance it
 * creates in its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for DefaultButtonAssignment.xaml
    /// </summary>
    public partial class DefaultButtonAssignment : UserControl, BtnAssignmentScreenInterface
    {
        public DefaultButtonAssignment()
        {
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // This returns a new control rather than this instance, so every caller gets a
            // separate control.
            return new DefaultButtonAssignment();
        }
    }

    public class RzDefaultUI : BtnAssignmentScreenInterface
    {
        private DefaultButtonAssignment _Panel;

        public RzDefaultUI()
        {
            _Panel = new DefaultButtonAssignment();
        }

        public UserControl GetUiContent()
        {
            return _Panel;
        }
    }
}
