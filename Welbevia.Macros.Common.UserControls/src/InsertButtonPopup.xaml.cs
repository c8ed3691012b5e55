using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for InsertButtonPopup.xaml
    /// </summary>
    public partial class InsertButtonPopup : UserControl
    {
        public InsertButtonPopup()
        {
            InitializeComponent();
        }
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // need to to handle the mouse up to stop drag start behavior    

            // Raise a right mouse button up in place of the left button up
            MouseButtonEventArgs argsEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
            {
                RoutedEvent = Mouse.MouseUpEvent,
                Source = sender
            };
            // The synthetic event is routed from the clicked text block, so handlers up the tree
            // see a right-button release instead of the left.
            InputManager.Current.ProcessInput(argsEvent);
        }
    }
}
