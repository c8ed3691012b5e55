/*
 * Text-entry panel that copies each edit of its text box into a TextFunctionModel data context and
 * blocks the Return key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public partial class TextFunction : UserControl, BtnAssignmentScreenInterface
    {
        public TextFunction()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Interface Function
        /// Get UserControl
        /// </summary>
        public new UserControl GetUiContent()
        {
            // Each call builds a separate panel rather than returning this instance.
            return new TextFunction();
        }


        private void txtFunctionText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Return handled keeps the key from reaching the text box.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The exact type check skips the update for a null DataContext or any other type,
        /// subclasses of TextFunctionModel included.
        /// </summary>
        private void txtFunctionText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Here we have to update Model
            if (this.DataContext != null && this.DataContext.GetType() == typeof(TextFunctionModel))
            {
                ((TextFunctionModel)this.DataContext).TextValue = txtFunctionText.Text;
            }

        }
    }
}
