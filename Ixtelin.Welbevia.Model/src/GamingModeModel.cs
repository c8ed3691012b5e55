/*
 * Holds a gaming-mode state number and three key-blocking flags for observers. Each property
 * setter stores a changed value and then calls OnPropertyChanged with the property name, the old
 * value and the new value. The constructor sets the state to -1 and clears the flags.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class GamingModeModel : ObservableObjectModel
    {
        public GamingModeModel()
        {
            // Writing the field directly bypasses the setter, so no change notification is raised
            // for the initial -1.
            gamingModeState = -1;
            IsDisableWindowsKey = false;
            IsDisableAltTab = false;
            IsDisableAltF4 = false;
        }

        public int GamingModeState
        {
            get
            {
                return gamingModeState;
            }

            set
            {
                // Assigning the current value is a no-op, so setting 3 twice in a row notifies
                // only once.
                if (gamingModeState != value)
                {
                    // The old value must be captured before the field is overwritten so listeners
                    // receive both values.
                    var oldValue = gamingModeState;
                    gamingModeState = value;
                    OnPropertyChanged("GamingModeState", oldValue, value);
                }
            }
        }

        public bool IsDisableWindowsKey
        {
            get
            {
                return isDisableWindowsKey;
            }

            set
            {
                // The flag setters follow the same compare, store, then notify order as
                // GamingModeState.
                if (isDisableWindowsKey != value)
                {
                    var oldValue = isDisableWindowsKey;
                    isDisableWindowsKey = value;
                    OnPropertyChanged("IsDisableWindowsKey", oldValue, value);
                }
            }
        }

        public bool IsDisableAltTab
        {
            get
            {
                return isDisableAltTab;
            }

            set
            {
                if (isDisableAltTab != value)
                {
                    var oldValue = isDisableAltTab;
                    isDisableAltTab = value;
                    OnPropertyChanged("IsDisableAltTab", oldValue, value);
                }
            }
        }

        public bool IsDisableAltF4
        {
            get
            {
                return isDisableAltF4;
            }

            set
            {
                if (isDisableAltF4 != value)
                {
                    var oldValue = isDisableAltF4;
                    isDisableAltF4 = value;
                    OnPropertyChanged("IsDisableAltF4", oldValue, value);
                }
            }
        }
    }
}
