/*
 * Holds one recorded macro step: a button identifier as text and a delay. Each setter stores the
 * new value and calls OnPropertyChanged with the property name and the old and new values, but
 * only when the value differs.
 */
namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;
    using System;
    public class MacroActionModel : ObservableObjectModel
    {
        public MacroActionModel()
        {
            // Starts as an empty string, so PressedButton returns null only if a caller assigns
            // null.
            pressedButton = string.Empty;
            // Zero ticks, which equals TimeSpan.Zero.
            delay = new TimeSpan(0);
        }
        private string pressedButton;
        public string PressedButton
        {
            get { return pressedButton; }
            set
            {
                // The string != operator compares contents, so assigning equal text again changes
                // nothing and raises no notification.
                if (pressedButton != value)
                {
                    var oldVal = pressedButton;
                    pressedButton = value;
                    OnPropertyChanged("PressedButton", oldVal, value);
                }
            }
        }
        private TimeSpan delay;
        public TimeSpan Delay
        {
            get { return delay; }
            set
            {
                if (delay != value)
                {
                    var oldVal = delay;
                    delay = value;
                    OnPropertyChanged("Delay", oldVal, value);
                }
            }
        }
    }
}
