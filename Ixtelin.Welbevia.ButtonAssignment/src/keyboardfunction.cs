/*
 * Lets a user capture a key in a WPF text box: clicking focuses the box, and the next key press
 * replaces its text with that key's name. RzKeyboardFunctionUI keeps one such control and returns
 * it on every request.
 */
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public partial class KeyboardFunction : UserControl, BtnAssignmentScreenInterface
    {
        public KeyboardFunction()
        {
            this.InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Builds a new control on each call rather than returning this one, so a key captured
            // here does not carry over.
            return new KeyboardFunction();
        }
        public void SetFocus()
        {
        }
        private void txtKeyCode_KeyDown(object sender, KeyEventArgs e)
        {
            // The key's enum name is shown, so pressing A displays "A".
            txtKeyCode.Text = e.Key.ToString();
        }
        private void txtKeyCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtKeyCode.Focus();
        }
    }

    public class RzKeyboardFunctionUI : BtnAssignmentScreenInterface
    {
        private KeyboardFunction _Panel;

        public RzKeyboardFunctionUI()
        {
            _Panel = new KeyboardFunction();
        }

        public UserControl GetUiContent()
        {
            // Returns the same panel each time, so the captured key persists between calls.
            return _Panel;
        }
    }
}
