/*
 * Holds turbo mode's on/off flag and speed, raising change notifications with old and new values
 * only when a value actually changes. While disabled, the speed can only be set back to the
 * default.
 */
namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;

    public partial class TurboModeModel : ObservableObjectModel
    {
        public TurboModeModel()
        {
            // Speed starts equal to the default, so a new disabled model already holds the one
            // speed it accepts.
            this.turboSpeed = 7;
            this.isEnabled = false;
            this.defaultTurboSpeed = 7;
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                if (this.isEnabled != value)
                {
                    bool originalValue = this.isEnabled;
                    this.isEnabled = value;
                    this.OnPropertyChanged("IsEnabled", originalValue, value);
                }
            }
        }

        public int TurboSpeed
        {
            get
            {
                return this.turboSpeed;
            }

            set
            {
                if (this.turboSpeed != value)
                {
                    // Example: enabled, 7 to 9 applies; once disabled, 9 to 5 is ignored silently,
                    // but 9 to 7 (default) applies.
                    if (this.IsEnabled || this.defaultTurboSpeed == value)
                    {
                        int originalValue = this.turboSpeed;
                        this.turboSpeed = value;
                        this.OnPropertyChanged("TurboSpeed", originalValue, value);
                    }
                }
            }
        }
    }
}
