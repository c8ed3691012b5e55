/*
 * Supplies a WPF user control through BtnAssignmentScreenInterface in two ways: DisableControl
 * builds a fresh control on each request, while RzDisableControlUI hands back the one control it
 * made when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for DisableControl.xaml
    /// </summary>
    public partial class DisableControl : UserControl, BtnAssignmentScreenInterface
    {
        public DisableControl()
        {
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Returns a new instance rather than this one, so each call yields a separate control.
            return new DisableControl();
        }
    }

    public class RzDisableControlUI : BtnAssignmentScreenInterface
    {
        DisableControl _Panel;
        public RzDisableControlUI()
        {
            // Built once here, so every GetUiContent call returns this same panel.
            _Panel = new DisableControl();
        }

        public UserControl GetUiContent()
        {
            return _Panel; // display the actual UI content
        }
    }


}
