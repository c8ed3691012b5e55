/*
 * Keeps an angle in the Value dependency property and mirrors it into two child controls, a knob
 * and a spinner, so that either one can drive the other. A change to Value made from outside goes
 * through the property callback and is pushed down to both children. A change made in either child
 * is copied to the other child and to Value, and then OnValueChanged is raised. A null state can
 * be set, which loads DefaultValue and passes the null flag on to the spinner.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.DoubleValueControls
{
    /// <summary>
    /// Interaction logic for AngleControl.xaml
    /// </summary>
    public partial class AngleControl : UserControl
    {
        #region Members

        /// <summary>
        /// The change callback does its work only when the stored double actually differs, so
        /// setting the same value again does not refresh the children.
        /// </summary>
        public static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(AngleControl), new FrameworkPropertyMetadata(0.0, OnValueChangedDP));

        protected double _DefaultValue = 90;
        protected double _Minimum = 0;
        protected double _Maximum = 359;

        private bool _IsNullPropertyValue = false;

        #endregion Members

        #region Constructors

        public AngleControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Events/Handlers

        private static void OnValueChangedDP(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            double oldValue = (double)e.OldValue;
            if (newValue != oldValue)
            {
                AngleControl dv = (AngleControl)d;
                dv.OnValueChangedPrivate(newValue);
            }
        }

        /// <summary>
        /// Assigning the value that is already stored raises no second callback. The null flag is
        /// cleared because a real value has now arrived.
        /// </summary>
        private void OnValueChangedPrivate(double newValue)
        {
            Value = newValue;
            _IsNullPropertyValue = false;

            UpdateDisplayValue();
        }

        #endregion Events/Handlers

        #region Properties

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
        public double DefaultValue
        {
            get
            {
                return _DefaultValue;
            }
            set
            {
                _DefaultValue = value;

                // An out-of-range default falls back to _Minimum instead of being clamped, so
                // setting 400 stores 0, not 359.
                if (_DefaultValue < _Minimum || _DefaultValue > _Maximum)
                {
                    _DefaultValue = _Minimum;
                }
            }
        }

        #endregion Properties

        #region Private Methods

        private void UpdateDisplayValue()
        {
            knobMain.Value = Value;
            spinnerMain.Value = Value;
        }

        #endregion Private Methods

        #region TxtBox Events

        /// <summary>
        /// The whole input is rejected if any of its characters is not a Unicode number, so a sign
        /// or a separator never reaches the box.
        /// </summary>
        private void txtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String s = e.Text;
            for (int i = 0; i < s.Length; i++)
            {
                if (!Char.IsNumber(s[i]))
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

        #region Event Arguments Initialization

        public event EventHandler OnValueChanged;

        #endregion

        #region Update Display Values

        private void UpdateDisplayValueBasedOnTextInput()
        {
            _IsNullPropertyValue = false;
        }

        #endregion

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Enter commits the knob's current value, not the typed text.
                    Value = knobMain.Value;
                    UpdateDisplayValueBasedOnTextInput();
                    break;
                // Marking Space as handled keeps it from reaching the text box.
                case Key.Space:
                    e.Handled = true;
                    break;
            }
        }

        #region Sub Controls Events

        private void AngleKnobControl_OnValueChanged_1(object sender, EventArgs e)
        {
            // Setting the knob's Value from code raises no knob event, so this handler does not
            // loop back into itself.
            spinnerMain.Value = knobMain.Value;
            Value = knobMain.Value;
            _IsNullPropertyValue = false;

            if (OnValueChanged != null)
            {
                OnValueChanged(this, new EventArgs());
            }
        }

        private void spinnerMain_OnValueChanged(object sender, EventArgs e)
        {
            // The knob setter ignores values outside 0..359, and Value is then read back from the
            // knob. A spinner value of 360 therefore leaves Value at the knob's previous angle
            // while the spinner still shows 360.
            knobMain.Value = spinnerMain.Value;
            Value = knobMain.Value;
            _IsNullPropertyValue = false;

            if (OnValueChanged != null)
            {
                OnValueChanged(this, new EventArgs());
            }
        }

        #endregion Sub Controls Events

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
                spinnerMain.IsNullPropertyValue = value;

                // Setting Value refreshes both children, and their change paths clear both null
                // flags, which is why both are set to true again afterwards.
                if (_IsNullPropertyValue)
                {
                    Value = DefaultValue;
                    _IsNullPropertyValue = true;
                    spinnerMain.IsNullPropertyValue = true;
                }
                else
                {
                    UpdateDisplayValue();
                }
            }
        }

        #endregion SpinnerControl Properties
    }
}
