using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;
#pragma warning disable 649

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Interaction logic for DropDownButton.xaml
    /// </summary>
    public partial class DropDownButton : UserControl
    {
        #region Constructor

        public DropDownButton()
        {
            InitializeComponent();
        }

        private void mainUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDropDownMenu();
        }

        /// <summary>
        ///  Adds a new instance of Record/InsertOptions to the Popup child,
        ///  that way they do not share an instance causing errors
        /// </summary>
        private void UpdateDropDownMenu()
        {
            // Loaded can run more than once, so the old IsOpen binding is dropped before a new
            // child is chosen.
            BindingOperations.ClearBinding(DropDownMenu, Popup.IsOpenProperty);

            // Tag must be set before Loaded; a null Tag throws here, and any other value than
            // Record or Insert leaves the popup empty.
            if (Tag.ToString() == "Record")
            {
                DropDownMenu.Child = new RecordOptions();
                // OneWayToSource pushes the popup's open state into IsRecordOptionsOpen on the
                // DataContext; nothing flows back.
                DropDownMenu.SetBinding(Popup.IsOpenProperty, new Binding
                {
                    Path = new PropertyPath("IsRecordOptionsOpen"),
                    Mode = BindingMode.OneWayToSource,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    NotifyOnSourceUpdated = true
                });
            }
            else if (Tag.ToString() == "Insert")
                DropDownMenu.Child = new InsertOptions();
        }


        #endregion

        public bool IsMenuOpened { get; set; } // temp Popup isOpened so auto close still works, tells us if the menu is opened for sure

        private void DropDownBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // MouseDown has already flipped IsMenuOpened; the popup is only changed when the two
            // disagree.
            if (IsMenuOpened != DropDownMenu.IsOpen)
                DropDownMenu.IsOpen = IsMenuOpened;
        }

        private void DropDownBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsMenuOpened = !IsMenuOpened;
        }

        private void DropDownMenu_Closed(object sender, EventArgs e)
        {
            IsMenuOpened = false;
        }
    }
}
