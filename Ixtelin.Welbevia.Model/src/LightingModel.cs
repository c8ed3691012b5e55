/*
 * Holds the lighting settings as observable properties that start from fixed defaults in the
 * constructor. Each setter follows the same order: compare with the stored value, keep the old
 * value, store the new one, then call OnPropertyChanged with the property name, old value and new
 * value. Listeners therefore see the new value already in place when notified.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class LightingModel : ObservableObjectModel
    {
        /// <summary>
        /// Defaults: animation and both switch-off behaviours start off, while the display-off
        /// option starts enabled.
        /// </summary>
        public LightingModel()
        {
            this.isLightingAnimated = false;
            this.isSwitchOffLightingWhenDisplayOff = false;
            this.isSwitchOffLightWhenIdle = false;
            this.isSwitchOffLightingWhenDisplayOffEnabled = true;
            this.switchOffMin = 5; // 5 mins
        }

        /// <summary>
        /// Kept apart from IsSwitchOffLightingWhenDisplayOff: setting either one leaves the other
        /// unchanged.
        /// </summary>
        public bool IsSwitchOffLightingWhenDisplayOffEnabled
        {
            get
            {
                return this.isSwitchOffLightingWhenDisplayOffEnabled;
            }
            set
            {
                // Assigning the value already held raises no notification.
                if (this.isSwitchOffLightingWhenDisplayOffEnabled != value) {
                    // The old value is read before assignment so the notification can carry both
                    // old and new values.
                    bool origVal = this.isSwitchOffLightingWhenDisplayOffEnabled;
                    isSwitchOffLightingWhenDisplayOffEnabled = value;
                    OnPropertyChanged("IsSwitchOffLightingWhenDisplayOffEnabled", origVal, value);
                }
            }
        }

        public bool IsLightingAnimated
        {
            get
            {
                return this.isLightingAnimated;
            }
            set
            {
                if (this.isLightingAnimated != value) {
                    bool origVal = this.isLightingAnimated;
                    this.isLightingAnimated = value;
                    OnPropertyChanged("IsLightingAnimated", origVal, value);
                }
            }
        }

        public bool IsSwitchOffLightingWhenDisplayOff
        {
            get
            {
                return this.isSwitchOffLightingWhenDisplayOff;
            }
            set
            {
                if (this.isSwitchOffLightingWhenDisplayOff != value) {
                    bool origVal = this.isSwitchOffLightingWhenDisplayOff;
                    this.isSwitchOffLightingWhenDisplayOff = value;
                    OnPropertyChanged("IsSwitchOffLightingWhenDisplayOff", origVal, value);
                }
            }
        }

        public bool IsSwitchOffLightWhenIdle
        {
            get
            {
                return this.isSwitchOffLightWhenIdle;
            }
            set
            {
                if (this.isSwitchOffLightWhenIdle != value) {
                    bool origVal = this.isSwitchOffLightWhenIdle;
                    this.isSwitchOffLightWhenIdle = value;
                    OnPropertyChanged("IsSwitchOffLightWhenIdle", origVal, value);
                }
            }
        }

        public int SwitchOffMin
        {
            get
            {
                return this.switchOffMin;
            }
            set
            {
                // Compared by value, so changing 5 to 10 raises one notification carrying 5 and
                // 10, and setting 10 again raises none.
                if (this.switchOffMin != value) {
                    int origVal = this.switchOffMin;
                    this.switchOffMin = value;
                    OnPropertyChanged("SwitchOffMin", origVal, value);
                }
            }
        }
    }
}
