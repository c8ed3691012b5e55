/*
 * A WPF user control that swaps its content area to match a combo box choice. The selected item's
 * label text is handed to a factory, and the object it returns is shown. If the factory returns
 * null, the area is emptied instead. Exceptions raised while doing this are caught inside the
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.ButtonAssignment;

namespace Ixtelin.Welbevia.AdvanceMode.ButtonAssignment
{
    public partial class ButtonAssignment : UserControl
    {
        public ButtonAssignment()
        {
            InitializeComponent();
        }
        
        private void ddlBtnAssignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
               
                if ((sender as ComboBox).SelectedItem is ComboBoxItem)
                {
                    // The item's Content must be a StackPanel whose second child is a TextBlock.
                    // Any other layout makes a cast or the index throw, and the catch below
                    // absorbs it.
                    var myObj = ButtonAssignmentFactory.CreateandReturnObj(((((sender as ComboBox).SelectedItem as ComboBoxItem).Content as StackPanel).Children[1] as TextBlock).Text);
                    if (myObj != null)
                    {
                        ButtonAssignmentContent.Content = myObj;
                    }
                    else
                    {
                        // This clears the previous selection's view, so stale content is not left
                        // showing.
                        ButtonAssignmentContent.Content = "";
                    }
                }
            }
            catch (Exception ef)
            {
                if (ef.InnerException != null)
                {
                    var exceptlogname = ef.InnerException.Message;
                }

            }

        }
    }
}
