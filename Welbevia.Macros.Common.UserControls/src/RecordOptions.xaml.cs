using Welbevia.Macros.Common.TranslationHelper;
using Welbevia.Macros.Common.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Welbevia.Macros.Common.UserControls
{
    /// <summary>
    /// Represents RecordOptions UserControl.
    /// </summary>
    public partial class RecordOptions
    {
        /// <summary>
        /// Mirrors IsSequenceProperty; the property callback writes here through the IsSequence
        /// setter.
        /// </summary>
        private bool isSequence;
        /// <summary>
        /// Null whenever no hook is installed; SetupHooks and RemoveHooks rely on this.
        /// </summary>
        private Gma.System.MouseKeyHook.IKeyboardMouseEvents globalHook;

        public static readonly DependencyProperty IsSequenceProperty = DependencyProperty.Register("IsSequence",
            typeof (bool), typeof (RecordOptions),
            new PropertyMetadata(false, onIsSequencePropertyChanged));

        public RecordOptions()
        {
            InitializeComponent();
            DataObject.AddPastingHandler(valueTextBox, TextBoxPastingEventHandler);
            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            // Called once at construction so titles show before the first localization change.
            InternalEvents_OnUpdateLocalizationEvent();
        }

        /// <summary>
        /// Update localization events.
        /// </summary>
        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            realDelay.Title = TranslationManager.Instance.Translate("MacroBarRecordDelaySettings0") as string;
            fixedDelay.Title = TranslationManager.Instance.Translate("MacroBarRecordDelaySettings1") as string;
            noDelay.Title = TranslationManager.Instance.Translate("MacroBarRecordDelaySettings2") as string;
            sequence.Title = TranslationManager.Instance.Translate("MacroBarRecordDelaySettings3") as string;

            noneMovement.Title = TranslationManager.Instance.Translate("MacroBarRecordMovementSettings0") as string;
            absMovement.Title = TranslationManager.Instance.Translate("MacroBarRecordMovementSettings1") as string;
            relMovement.Title = TranslationManager.Instance.Translate("MacroBarRecordMovementSettings2") as string;
            pointMovement.Title = TranslationManager.Instance.Translate("MacroBarRecordMovementSettings3") as string;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Sequence recording allows no mouse movement, so the movement group is locked to
            // "none".
            if (sequence.IsChecked == true)
            {
                disableMovementOptions();
            }
            else
            {
                resetMovementOptions();
            }
        }

        /// <summary>
        /// Bound or styled changes go through the CLR setter, so the delay buttons are enabled or
        /// disabled as well.
        /// </summary>
        private static void onIsSequencePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RecordOptions).IsSequence = (bool)e.NewValue;
        }

        /// <summary>
        /// Gets or sets whether recording is a sequence.
        /// </summary>
        public bool IsSequence
        {
            get
            {
                return isSequence;
            }
            set
            {
                isSequence = value;
                if (isSequence)
                {
                    // Forces the sequence option and dims the other three delay choices.
                    disableDelayOptions();
                }
                else
                {
                    resetDelayOptions();
                }
            }
        }

        /// <summary>
        /// Handle Mouse down event.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First handle unchecking all radio buttons in the grid.
            var test = (sender as Grid);
            // Clears every radio button in the clicked group; the clicked button then checks
            // itself on the rest of the click.
            foreach (var ctrl in test.Children)
            {
                var thingy = ctrl as StandardRadioButton;
                if (thingy != null)
                {
                    thingy.IsChecked = false;
                }
            }
        }
        
        /// <summary>
        /// Handle Button click event.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The chosen values are published through the Tag of each group for whoever reads them
            // when the menu closes.
            delayOption.Tag = GetDelayType();
            mouseMovementOption.Tag = GetMovementType();

            // Close Popup
            if (Parent is Popup)
            {
                (Parent as Popup).IsOpen = false;
            }

            // Close Context Menu
            if (TemplatedParent is ContextMenu)
            {
                (TemplatedParent as ContextMenu).IsOpen = false;
            }
        }

        /// <summary>
        /// Get delay type.
        /// </summary>
        /// <returns></returns>
        private float GetDelayType()
        {
            if (realDelay.IsChecked == true)
            {
                // -1 means real recorded delay; it is also the fallback when nothing is checked.
                return -1f;
            }
            else if (fixedDelay.IsChecked == true)
            {
                // Fixed delay returns the user's value, which can be any float, including 0 or -1.
                return fixedDelay.FixedDelay;
            }
            else if (noDelay.IsChecked == true)
            {
                return 0f;
            }
            else if (sequence.IsChecked == true)
            {
                // Sequence and no-delay both map to 0, so a reader of the Tag cannot tell them
                // apart.
                return 0f;
            }
            return -1f;
        }

        /// <summary>
        /// Get movement type.
        /// </summary>
        /// <returns></returns>
        private int GetMovementType()
        {
            // 0 none, 1 relative, 2 absolute; pointMovement has no code and falls back to 0.
            if (noneMovement.IsChecked == true)
            {
                return 0;
            }
            else if (relMovement.IsChecked == true)
            {
                return 1;
            }
            else if (absMovement.IsChecked == true)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Block typed input.
        /// </summary>
        private void valueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // All typing is blocked; the text is written only by the keyboard hook.
            e.Handled = true;
        }

        /// <summary>
        /// Set up global hook.
        /// </summary>
        private void valueTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Sets up the event hook on focus.
            SetupHooks();
        }

        /// <summary>
        /// Remove global hook.
        /// </summary>
        private void valueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Removes the hook on loss of focus.
            RemoveHooks();
        }

        /// <summary>
        /// Prevent pasting in TextBox
        /// </summary>
        private void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            e.CancelCommand();
        }

        /// <summary>
        /// Handle global hook.
        /// </summary>
        private void GlobalHook_KeyDownExt(object sender, Gma.System.MouseKeyHook.KeyEventArgsExt e)
        {
            // Translate the keycode to a RzModifierCode, then use it for the rzbinding only if it is a modifier.
            int rzModifier = RzKeyConverter.GetRzModifierInternal((int)e.KeyCode);
            // The hardware scan code is stored, not the virtual key, so the value does not depend
            // on keyboard layout.
            int rzValue = e.ScanCode;
            
            // Non-extended 0x0E is swallowed and recorded as 0.
            if (rzValue == 0x0E && !e.IsExtended)
            {
                rzValue = 0x00;
                e.Handled = true;
            }
            else if (rzValue == 0x53 && e.IsExtended)
            {
                e.Handled = true;
            }
            else if (rzValue == 0x1E && (rzModifier == 4 || rzModifier == 64))
            {
                e.Handled = true;
            }
            
            // 0x0F is always swallowed, separately from the chain above.
            if (rzValue == 0x0F)
            {
                e.Handled = true;
            }
            
            // A bare modifier key records 0 as its value; it stays only in rzModifier.
            switch (rzValue)
            {
                case 0x1D: // Control
                case 0x2A: // Shift
                case 0x36: // Right-Shift
                case 0x38: // Alt
                    rzValue = 0x00;
                    break;
                default:
                    break;
            }
            
            // The result is "value extended modifier", for example "0 False 4"; readers of this
            // text depend on that order and spacing.
            valueTextBox.Text = string.Format("{0} {1} {2}", rzValue, e.IsExtended, rzModifier);
        }

        /// <summary>
        /// Sets up the event hook.
        /// </summary>
        private void SetupHooks()
        {
            // Hook into the keyboard and intercept input.
            if (globalHook == null)
            {
                // One system-wide hook only while the box has focus; the null check stops a second
                // focus from adding another.
                this.globalHook = Gma.System.MouseKeyHook.Hook.GlobalEvents();
                this.globalHook.KeyDownExt += GlobalHook_KeyDownExt;
            }
        }

        /// <summary>
        /// Remove the event hook.
        /// </summary>
        private void RemoveHooks()
        {
            // Remove input hook.
            if (globalHook != null)
            {
                this.globalHook.KeyDownExt -= GlobalHook_KeyDownExt;
                // Unsubscribing before Dispose, then nulling, lets the next focus install a fresh
                // hook.
                this.globalHook.Dispose();
                globalHook = null;
            }
        }

        /// <summary>
        /// Disable movement.
        /// </summary>
        private void sequence_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            disableMovementOptions();
        }

        /// <summary>
        /// Disable movement options.
        /// </summary>
        private void disableMovementOptions()
        {
            // Movement is forced to "none" before the group is disabled, so the user cannot leave
            // another choice checked.
            noneMovement.IsChecked = true;
            if (mouseMovementOption.IsEnabled)
            {
                mouseMovementOption.IsEnabled = false;
                mouseMovementOption.Opacity = .5;
            }
        }

        /// <summary>
        /// Reset movement options.
        /// </summary>
        private void resetMovementOptions()
        {
            mouseMovementOption.IsEnabled = true;
            mouseMovementOption.Opacity = 1;
        }

        /// <summary>
        /// Disable delay options.
        /// </summary>
        private void disableDelayOptions()
        {
            // Checking sequence keeps the delay choice in line with IsSequence before the others
            // are disabled.
            sequence.IsChecked = true;
            realDelay.IsEnabled = false;
            realDelay.Opacity = .5;
            fixedDelay.IsEnabled = false;
            fixedDelay.Opacity = .5;
            noDelay.IsEnabled = false;
            noDelay.Opacity = .5;
        }

        /// <summary>
        /// Reset delay options.
        /// </summary>
        private void resetDelayOptions()
        {
            realDelay.IsEnabled = true;
            realDelay.Opacity = 1;
            fixedDelay.IsEnabled = true;
            fixedDelay.Opacity = 1;
            noDelay.IsEnabled = true;
            noDelay.Opacity = 1;
        }

        /// <summary>
        /// Move focus away from the value TextBox when clicking outside it.
        /// </summary>
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking elsewhere moves focus to StartButton, which fires LostFocus and removes the
            // global hook.
            if (valueTextBox.IsFocused)
            {
                var pointUIElement = e.GetPosition(valueTextBox);
                if (valueTextBox.InputHitTest(pointUIElement) == null)
                {
                    StartButton.Focus();
                }
            }
            // Handled is set for every mouse-up, inside the box or not.
            e.Handled = true;
        }

        private void noDelay_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resetMovementOptions();
        }

        private void fixedDelay_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resetMovementOptions();
        }

        private void realDelay_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            resetMovementOptions();
        }

        private void fixedDelay_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
            if (!e.Handled)
            {
                // Limits length to 3 digits, or 5 once the text has a point, for example "123" or
                // "12.34"; the current text is checked before the new character is added.
                fixedDelay.DelayTextBox.MaxLength = fixedDelay.DelayTextBox.Text.Contains(".") ? 5 : 3;
            }
        }
        

        private bool IsTextAllowed(string text)
        {
            // Regex that matches disallowed text.
            Regex regex = new Regex("[^0-9.]+");
            // Only digits and points pass; several points such as "1..2" are still allowed.
            return !regex.IsMatch(text);
        }
    }
}
