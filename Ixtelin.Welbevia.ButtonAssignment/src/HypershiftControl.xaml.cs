/*
 * User control that shows an application resource string in upper case and hands out new copies of
 * itself as button-assignment screen content.
 */
using System.Windows.Controls;
using System.Windows;
using System;

using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public partial class HypershiftControl : UserControl, BtnAssignmentScreenInterface
    {
        public HypershiftControl()
        {
            InitializeComponent();

            hypershiftTxtBlock.Text = Application.Current.TryFindResource("IXTELIN_HYPERSHIFT").ToString().ToUpper();
        }

        public UserControl GetUiContent()
        {
            // Each call builds a separate control, so this instance is not reused as the returned
            // content.
            return new HypershiftControl();
        }
    }
}
