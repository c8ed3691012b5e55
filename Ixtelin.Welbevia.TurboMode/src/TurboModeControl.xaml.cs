/*
 * Keeps a turbo speed text box and a slider in step with each other and with the TurboSpeed value
 * of a TurboModeModel data context, with an upper bound of 20 and 7 as the fallback value. The
 * step buttons, the arrow keys and slider moves all end up writing the text box. Its TextChanged
 * handler then checks the text, moves the slider and stores the model value. While a slider drag
 * runs, dragStarted holds off that syncing, and DragCompleted does the store itself.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.TurboMode
{
    public partial class TurboModeControl : UserControl
    {
        /// <summary>
        /// Lower bound for the decrement button only; typed text is checked against maxvalue but
        /// not against this.
        /// </summary>
        private const int minvalue = 1;
        private const int maxvalue = 20;
        /// <summary>
        /// True between DragStarted and DragCompleted, so TextChanged and ValueChanged don't
        /// rewrite the text on every thumb move.
        /// </summary>
        private bool dragStarted = false;

        public TurboModeControl()
        {
            InitializeComponent();
        }

        private void chkEnableTurbo_CheckChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the indeterminate state disables the panel just
            // like false.
            if (chkEnableTurbo.IsChecked == true)
            {
                stkTurboPanel.IsEnabled = true;
            }
            else
            {
                stkTurboPanel.IsEnabled = false;
            }
        }

        // Increment Button
        private void rptIncrease_Click(object sender, RoutedEventArgs e)
        {
            // Empty text counts as 0, so Up from an empty box gives 1. Setting Text runs
            // TextChanged, which already moves the slider and writes the model; the slider line
            // repeats the same value.
            int currentspeedvalue = txtTurboSpeed.Text != "" ? Convert.ToInt32(txtTurboSpeed.Text) : 0;
            if (currentspeedvalue < maxvalue)
            {
                txtTurboSpeed.Text = Convert.ToString(currentspeedvalue + 1);
                singleTickSlider.Value = currentspeedvalue + 1;
            }
        }

        //Decrement Button
        private void rptDecrease_Click(object sender, RoutedEventArgs e)
        {
            // Empty text counts as 0, which isn't above minvalue, so nothing changes; at 1 the
            // value also stays put.
            int currentspeedvalue = txtTurboSpeed.Text != "" ? Convert.ToInt32(txtTurboSpeed.Text) : 0;
            if (currentspeedvalue > minvalue)
            {
                txtTurboSpeed.Text = Convert.ToString(currentspeedvalue - 1);
                singleTickSlider.Value = currentspeedvalue - 1;
            }
        }

        private void txtTurboSpeed_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // The key isn't marked handled, so the text box still receives it after the click
                // is raised.
                rptIncrease.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                // IsPressed has no public setter, so reflection sets it to show the button held
                // down until PreviewKeyUp clears it.
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rptIncrease, new object[] { true });

            }
            if (e.Key == Key.Down)
            {
                rptDecrease.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rptDecrease, new object[] { true });

            }
        }

        private void txtTurboSpeed_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rptIncrease, new object[] { false });

            }
            if (e.Key == Key.Down)
            {
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rptDecrease, new object[] { false });
            }
        }
        private void txtTurboSpeed_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text inside this handler raises TextChanged again, so each replacement below
            // is checked by a nested call first.
            if (!dragStarted && txtTurboSpeed.Text != "")
            {
                if (IsTextAllowed(txtTurboSpeed.Text))
                {
                    if (txtTurboSpeed.Text.Trim().ToString() != string.Empty && txtTurboSpeed.Text == "0")
                    {
                        txtTurboSpeed.Text = "7";
                    }
                    if (txtTurboSpeed.Text.Contains("+"))
                    {
                        txtTurboSpeed.Text = txtTurboSpeed.Text.Replace("+", "");
                    }
                    if (txtTurboSpeed.Text.Contains("-"))
                    {
                        txtTurboSpeed.Text = txtTurboSpeed.Text.Replace("-", "");
                    }
                    // Only the upper bound is checked here; "0" was replaced above. A value past
                    // the Int16 range is treated like any other value above maxvalue.
                    short parsedSpeed;
                    // For example "25" is over maxvalue and becomes "7", while "05" parses to 5
                    // and is kept as typed. "00" parses to 0 and passes; LostFocus resets it.
                    if (txtTurboSpeed.Text != string.Empty && (!short.TryParse(txtTurboSpeed.Text, out parsedSpeed) || parsedSpeed > maxvalue))
                    {
                        txtTurboSpeed.Text = "7";
                    }
                    if (txtTurboSpeed.Text != string.Empty)
                    {
                        singleTickSlider.Value = Convert.ToInt16(txtTurboSpeed.Text);
                        // GetType equality matches TurboModeModel itself but not a subclass, so
                        // any other data context is left alone.
                        if ((this.DataContext != null) && (this.DataContext.GetType() == typeof(TurboModeModel)) && (txtTurboSpeed.Text != string.Empty))
                        {
                            (this.DataContext as TurboModeModel).TurboSpeed = Convert.ToInt16(txtTurboSpeed.Text);
                        }
                    }
                }
                else
                {
                    // Any non-digit character, such as a letter or a pasted sign, resets the whole
                    // text to the fallback.
                    txtTurboSpeed.Text = "7";
                }
            }
        }
        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters outside 0-9, so the result is true only for digits
            // alone or empty text.
            Regex regex = new Regex("[^0-9]+");
            return !regex.IsMatch(text);
        }

        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
        }
        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Rounds half away from zero, e.g. 12.5 becomes 13. TextChanged is skipped because
            // dragStarted is still set, so the slider snap and model write happen here, and the
            // flag is cleared last.
            txtTurboSpeed.Text = (Math.Round(singleTickSlider.Value, MidpointRounding.AwayFromZero)).ToString();
            singleTickSlider.Value = Convert.ToInt16(txtTurboSpeed.Text);
            if ((this.DataContext != null) && (this.DataContext.GetType() == typeof(TurboModeModel)))
            {                
                (this.DataContext as TurboModeModel).TurboSpeed = Convert.ToInt16(txtTurboSpeed.Text);
            }
            dragStarted = false;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted)
            {
                // Re-setting the slider to the rounded text snaps it to a whole number, e.g. 6.5
                // to 7; the Text write runs TextChanged, which stores the model value.
                txtTurboSpeed.Text = (Math.Round(singleTickSlider.Value, MidpointRounding.AwayFromZero)).ToString();
                singleTickSlider.Value = Convert.ToInt16(txtTurboSpeed.Text);
            }
        }

        private void txtTurboSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            // The fallback goes through TextChanged to the slider and the model.
            if (txtTurboSpeed.Text == string.Empty)
            {
                txtTurboSpeed.Text = "7";
            }
            if (txtTurboSpeed.Text != "")
            {
                // Zero forms get the fallback, and the model is written directly here.
                if (txtTurboSpeed.Text == "0" || txtTurboSpeed.Text == "00")
                {
                    txtTurboSpeed.Text = "7";
                    ((TurboModeModel)this.DataContext).TurboSpeed = Convert.ToInt16(txtTurboSpeed.Text);
                }

            }
        }

        public bool IsTextBoxFocused()
        {
            return this.txtTurboSpeed.IsFocused;
        }
    }
}
