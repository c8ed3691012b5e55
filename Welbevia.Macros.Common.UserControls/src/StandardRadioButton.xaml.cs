/*
 * Draws a toggle like a radio button, with a title, an optional question-mark icon and an optional
 * delay box. The checked state is held in two places, IsCheckedProperty and the Bullet's
 * visibility, and the IsChecked setter keeps them together. While the delay box is shown, it is
 * enabled only when the toggle is checked. The delay box accepts digits and '.', is cut to three
 * decimals on focus loss, and FixedDelay reads it back as a float.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{
    public partial class StandardRadioButton : UserControl
    {
        public StandardRadioButton()
        {
            InitializeComponent();
            IsChecked = false;
            ShowTextBox = false;
            ShowQuestionMark = false;

            //Limit the Delay box to nums and overwrite copy/paste shenangians
            DataObject.AddPastingHandler(DelayTextBox, DelayTextBox_PastingEventHandler);
        }

        /// <summary>
        /// Routes changes made through the dependency property, such as from a binding, into the
        /// CLR setter so the bullet and delay box follow. The setter's own SetValue call then
        /// stores the same value, which raises no further change.
        /// </summary>
        private static void onIsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            (d as StandardRadioButton).IsChecked = (bool)e.NewValue;

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(StandardRadioButton),
            new PropertyMetadata(false, new PropertyChangedCallback(onIsCheckedPropertyChanged)));

        /// <summary>
        /// Title keeps its text in RadioButtonTitle directly rather than in TitleProperty.
        /// </summary>
        public string Title
        {
            get { return RadioButtonTitle.Text; }
            set { RadioButtonTitle.Text = value; }
        }

        public bool IsChecked
        {
            // The getter reads the bullet rather than the dependency property, so the visible
            // state is what counts.
            get { return Bullet.Visibility == Visibility.Visible; }
            set
            {
                this.SetValue(IsCheckedProperty, value);
                Bullet.Visibility = value ? Visibility.Visible : Visibility.Hidden;

                // While the delay box is hidden, its enabled state is left unchanged.
                if (ShowTextBox)
                    DelayTextBox.IsEnabled = value;
            }
        }

        public bool ShowTextBox
        {
            get { return DelayTextBox.Visibility == Visibility.Visible; }
            set { DelayTextBox.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowQuestionMark
        {
            get { return QuestionMarkIcon.Visibility == Visibility.Visible; }
            set { QuestionMarkIcon.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(StandardRadioButton));

        public float FixedDelay
        {
            // The text must parse as a float in the current culture, or float.Parse throws.
            // DelayTextBox_LostFocus rewrites the text as a number after each edit.
            get { return float.Parse(DelayTextBox.Text); }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsChecked = !IsChecked;

            // An enabled delay box gets focus with its text selected, so typing replaces the old
            // delay.
            if(DelayTextBox.IsEnabled)
            {
                DelayTextBox.Focus();
                DelayTextBox.SelectAll();
            }
        }

        private void DelayTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }

        private bool IsTextAllowed(string text)
        {
            // Unlike the duration editors, this check does not allow '-', so a negative delay
            // cannot be typed.
            Regex regex = new Regex("[^0-9.]+");
            return !regex.IsMatch(text);
        }

        private void DelayTextBox_PastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void DelayTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            double fix;
            // If parsing fails, fix stays 0 and the text becomes "0". Truncation drops digits
            // after the third decimal without rounding: 1.23456 goes to 1234.56, then 1234, then
            // 1.234, and 1.2349 also gives 1.234.
            double.TryParse(DelayTextBox.Text, out fix);

            DelayTextBox.Text = (Math.Truncate(fix * 1000) / 1000).ToString();
        }

        private void DelayTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                BindingExpression be = BindingOperations.GetBindingExpression(DelayTextBox, TextBox.TextProperty);
                be.UpdateSource();
            }
        }

        private void DelayTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = DelayTextBox.Text;

            if (text.Contains(" ") == true)
            {
                int i = DelayTextBox.CaretIndex;
                DelayTextBox.Text = text.Replace(" ", "");
                // Moves the caret back one to where the removed space was. For example, "4 5" with
                // the caret at 2 becomes "45" with the caret at 1.
                DelayTextBox.CaretIndex = i - 1;
            }
        }
    }
}
