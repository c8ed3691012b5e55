/*
 * Two BtnAssignmentScreenInterface implementations supply the dial multi-function panel: the XAML
 * control returns a fresh instance per GetUiContent call, while the wrapper builds one up front
 * and reuses it.
 */
using System.Windows;
using System.Windows.Controls;

using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public partial class DialMultiFunctionControl : UserControl, BtnAssignmentScreenInterface
    {
        public DialMultiFunctionControl()
        {
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Each call loads a separate control, never this instance itself.
            return new DialMultiFunctionControl();
        }
    } // class

    internal class RzDialMultiFunctionControlUI : BtnAssignmentScreenInterface
    {
        public RzDialMultiFunctionControlUI()
        {
            _Panel = new ButtonAssignment.DialMultiFunctionControl();
        }

        public UserControl GetUiContent()
        {
            // The same panel built in the constructor comes back on every call.
            return _Panel;
        }

        private ButtonAssignment.DialMultiFunctionControl _Panel;
    } // class
} // namespace
