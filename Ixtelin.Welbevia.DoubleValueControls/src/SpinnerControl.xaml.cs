/*
 * Edits a bounded double through a text box and up/down buttons. Value is a dependency property
 * whose change callback clamps it to _Minimum.._Maximum, sets which buttons are enabled and
 * rewrites the text. Text is parsed, clamped and checked against the step when it is committed,
 * either by Enter, Escape or focus loss, or by any text change made while the box is unfocused.
 * Changes made through the buttons or the text raise OnValueChanged, and changes from the text
 * path also raise ValueChangeEventForUndoRedo with the previous value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixtelin.Welbevia.DoubleValueControls
{
    /// <summary>
    /// Interaction logic for SpinnerControl.xaml
    /// </summary>
    public partial class SpinnerControl : UserControl
    {
        #region Members

        /// <summary>
        /// Every change, including those from the buttons and from the text commit, passes through
        /// OnValueChangedDP, so clamping and button states are handled in one place.
        /// </summary>
        public static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(SpinnerControl), new FrameworkPropertyMetadata(0.0, OnValueChangedDP));

        // Will be used so the value text when shows, will contain decimal places after
        private static String _DecimalSeparator = "";
        private bool _IsShowingDecimal = false;
        protected double _Minimum = 0;
        protected double _Maximum = 100;
        protected double _StepValue = 1;
        private bool _IsNullPropertyValue = false;

        #endregion Members

        #region Constructors

        public SpinnerControl()
        {
            InitializeComponent();
            this.Background = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// A NumberFormatInfo built with its constructor is culture-independent, so the separator
        /// read here does not depend on the user's culture.
        /// </summary>
        static SpinnerControl()
        {
            NumberFormatInfo nfi = new NumberFormatInfo();
            _DecimalSeparator = nfi.NumberDecimalSeparator;
        }

        #endregion Constructors

        #region Properties

        [Browsable(true)]
        public bool IsShowingDecimal
        {
            get
            {
                return _IsShowingDecimal;
            }
            set
            {
                _IsShowingDecimal = value;
                UpdateDisplayValue();
            }
        }

        [Browsable(true)]
        public new string Text
        {
            get
            {
                return txtLabel.Text;
            }
            set
            {
                txtLabel.Text = value;
                txtLabel.Visibility = string.IsNullOrEmpty(txtLabel.Text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        [Browsable(true)]
        public double StepValue
        {
            get
            {
                return _StepValue;
            }
            set
            {
                _StepValue = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return txtValue.MaxLength;
            }
            set
            {
                txtValue.MaxLength = value;
            }
        }

        

        #region Event Arguments Initialization

        // Create an new event...
        public event EventHandler OnValueChanged;
        public event EventHandler<double> ValueChangeEventForUndoRedo;
        #endregion

        #endregion

        /// <summary>
        /// This is true only while a button's display refresh runs, so the text-change path that
        /// the refresh triggers reports no undo step.
        /// </summary>
        private bool callFromBtnUpOrDown = false;
        #region Events/Handlers

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // A step that would pass _Maximum is dropped instead of clamped: at 99.5, with step 1
            // and maximum 100, nothing changes.
            double newValue = Value + _StepValue;
            if (newValue <= _Maximum)
            {
                Value = newValue;

                // Give feedback that we have changed...
                if (OnValueChanged != null)
                {
                    OnValueChanged(this, new EventArgs());
                }
            }

            // The display is refreshed even when no step was taken, which restores text left empty
            // by the null state.
            _IsNullPropertyValue = false;

            this.callFromBtnUpOrDown = true;
            UpdateDisplayValue();
            this.callFromBtnUpOrDown = false;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            double newValue = Value - _StepValue;
            if (newValue >= Minimum)
            {
                Value = newValue;

                // Give feedback that we have changed...
                if (OnValueChanged != null)
                {
                    OnValueChanged(this, new EventArgs());
                }
            }

            _IsNullPropertyValue = false;

            this.callFromBtnUpOrDown = true;
            UpdateDisplayValue();
            this.callFromBtnUpOrDown = false;
        }

        private static void OnValueChangedDP(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            double oldValue = (double)e.OldValue;
            if (newValue != oldValue)
            {
                SpinnerControl SpinnerControlDV = (SpinnerControl)d;
                SpinnerControlDV.OnValueChangedPrivate(newValue);
            }
        }

        /// <summary>
        /// Assigning the clamped Value inside this callback starts a nested callback that finishes
        /// the refresh, and the outer call then repeats it with the same result. With maximum 100,
        /// setting Value to 150 stores 100 and shows "100".
        /// </summary>
        private void OnValueChangedPrivate(double newValue)
        {
            _IsNullPropertyValue = false;
            if (Value < _Minimum)
            {
                Value = _Minimum;
            }
            else if (Value > _Maximum)
            {
                Value = _Maximum;
            }

            // A button is disabled at the bound it moves toward, so at the minimum only Up stays
            // enabled.
            btnDown.IsEnabled = Value <= _Minimum ? false : true;
            btnUp.IsEnabled = Value >= _Maximum ? false : true;

            UpdateDisplayValue();
        }
        #endregion Events/Handlers

        #region Dependency Properties

        [Category("Ixtelin.Welbevia.DoubleValueControls")]
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        [Browsable(true)]
        public double Minimum
        {
            get
            {
                return _Minimum;
            }
            set
            {
                _Minimum = value;

                // Only DefaultValue is pulled into the new range; the current Value is not clamped
                // again until it next changes.
                if (DefaultValue < _Minimum)
                {
                    DefaultValue = _Minimum;
                }
            }
        }

        [Browsable(true)]
        public double Maximum
        {
            get
            {
                return _Maximum;
            }
            set
            {
                _Maximum = value;

                if (DefaultValue > _Maximum)
                {
                    DefaultValue = _Maximum;
                }
            }
        }

        [Browsable(true)]
        public double DefaultValue
        {
            get;
            set;
        }

        #endregion

        #region Private Methods

        private void UpdateDisplayValue()
        {
            if (_IsShowingDecimal)
            {
                // "0.0#" shows one or two rounded decimals, so 3 shows "3.0" and 1.256 shows
                // "1.26". "0" rounds to a whole number, so 7.8 shows "8".
                txtValue.Text = String.Format("{0:0.0#}", Value);
            }
            else
            {
                txtValue.Text = String.Format("{0:0}", Value);
            }
        }

        #endregion Private Methods

        #region TxtBox Events

        /// <summary>
        /// Digits pass, and the separator passes only while decimals are shown. Any other character
        /// rejects the whole input. Repeated separators are not stopped here; such text later fails
        /// to parse.
        /// </summary>
        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String s = e.Text;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                // If we are showing a decimal value, allow the decimal separtor...
                if (_IsShowingDecimal && String.Compare(c.ToString(), _DecimalSeparator, ignoreCase: true) == 0)
                {
                    continue;
                }

                if (!Char.IsNumber(c))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void txtValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateDisplayValueBasedOnTextInput();
        }

        #endregion TxtBox Events

        #region Update Display Values

        /// <summary>
        /// Runs on text changes made while the box is not focused, as well as on focus loss and
        /// Enter, so typed text is parsed and clamped once it is committed.
        /// </summary>
        private void UpdateDisplayValueBasedOnTextInput()
        {
            try
            {
                // Empty text resets to _Minimum unless the value is marked null; the assignment
                // raises TextChanged, which re-enters this method.
                if (String.IsNullOrEmpty(txtValue.Text) || String.IsNullOrWhiteSpace(txtValue.Text))
                {
                    if (_IsNullPropertyValue)
                    {
                        return;
                    }
                    Value = _Minimum;
                    txtValue.Text = _Minimum.ToString();
                }

                // Execution continues after an empty-text reset, so the text just written is
                // parsed below like any other.
                double actualValue;
                // Parses with the invariant format, matching the separator accepted on input.
                bool ret = Double.TryParse(txtValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out actualValue);
                // When parsing fails, Value and the text stay as they are, and only the button
                // states below are refreshed.
                if (ret)
                {
                    // Make sure our value is within range...
                    if (actualValue < _Minimum)
                    {
                        actualValue = _Minimum;
                    }
                    if (actualValue > _Maximum)
                    {
                        actualValue = _Maximum;
                    }

                    // Internally, take into account our step value....
                    if (_StepValue != 1)
                    {
                        // Unless the step is 1, the value must equal Minimum plus a whole number
                        // of steps, or the current Value is kept. With minimum 0 and step 0.5, 2.5
                        // gives 5 and is kept, while 2.25 gives 4.5 and is refused. The decimal
                        // type keeps binary rounding out of the remainder. A step of 0 throws
                        // here, and the catch ends the update with nothing applied.
                        if ((((decimal)actualValue - (decimal)_Minimum) / (decimal)_StepValue) % 1 != 0)
                        {
                            actualValue = Value;
                        }
                    }

                    // "Fire" an event so that callers know what our value is going to be...
                    if (Value != actualValue)
                    {
                        // The undo event is raised before the assignment, so handlers receive the
                        // previous Value.
                        if (!callFromBtnUpOrDown && ValueChangeEventForUndoRedo != null)
                        {
                            ValueChangeEventForUndoRedo(this, Value);
                        }
                        Value = actualValue;

                        // Give feedback that we have changed...
                        if (OnValueChanged != null)
                        {
                            OnValueChanged(this, new EventArgs());
                        }
                    }

                    // This call is needed even when Value did not change: typing "05" over a value
                    // of 5 leaves Value alone, and this still rewrites the text to "5".
                    UpdateDisplayValue();

                    // Writing Text moves the caret to the start, so a single-character text gets
                    // the caret put after it.
                    if (txtValue.Text.Length == 1)
                    {
                        txtValue.CaretIndex = 1;
                    }
                }

                // Button states follow the final Value whether or not parsing succeeded. The null
                // checks let this run while the button fields are still unassigned.
                if (btnDown != null)
                {
                    btnDown.IsEnabled = Value <= _Minimum ? false : true;
                }
                if (btnUp != null)
                {
                    btnUp.IsEnabled = Value >= _Maximum ? false : true;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter commits and then moves focus onward. The focus loss that follows commits
                // again but finds nothing left to change.
                case Key.Return:
                    UpdateDisplayValueBasedOnTextInput();
                    e.Handled = true;
                    txtValue.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    break;
                // Escape also commits the typed text instead of discarding it, then moves focus
                // up.
                case Key.Escape:
                    UpdateDisplayValueBasedOnTextInput();
                    e.Handled = true;
                    txtValue.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                    break;
                case Key.Space:
                    e.Handled = true;
                    break;
            }
        }


        #region SpinnerControl Properties

        public bool IsNullPropertyValue
        {
            get
            {
                return _IsNullPropertyValue;
            }
            set
            {
                _IsNullPropertyValue = value;

                // If we are a null property value, set our text value to nothing
                if (_IsNullPropertyValue)
                {
                    // Text is cleared after Value is set because the value change rewrites the
                    // text; the emptied text is then left as it is.
                    Value = DefaultValue;
                    // The flag must be set again because the Value change cleared it. With the
                    // flag true, the TextChanged caused by emptying the text returns at the
                    // empty-text check instead of writing _Minimum.
                    _IsNullPropertyValue = true;
                    txtValue.Text = "";
                }
                else
                {
                    // Leaving the null state draws the current Value in place of the empty text.
                    UpdateDisplayValue();
                }

            }
        }

        #endregion SpinnerControl Properties

        #region KeyBoardEvent

        private bool IsTextAllowed(String text)
        {
            return Array.TrueForAll<Char>(
                text.ToCharArray(),
                delegate (Char c)
                {
                    return Char.IsDigit(c) || Char.IsControl(c);
                }
                );
        }
        /// <summary>
        /// Pasted text must consist only of digits or control characters, so the decimal separator
        /// is refused even when decimals are shown. Empty text passes, and non-text data is always
        /// cancelled.
        /// </summary>
        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!this.IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        #endregion

        private void txtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only text written while the box lacks keyboard focus is committed here, so typing is
            // not parsed on each keystroke.
            if (!txtValue.IsKeyboardFocused)
            {
                UpdateDisplayValueBasedOnTextInput();
            }
        }
    }
}
