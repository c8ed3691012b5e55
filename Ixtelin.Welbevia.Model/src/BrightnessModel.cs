/*
 * Holds brightness settings: an animation flag, a game-logo flag, two nullable flags and an
 * integer level. Each setter compares the incoming value with the stored one and does nothing when
 * they match. On a real change it stores the new value and passes the property name, old value and
 * new value to the base class's OnPropertyChanged. The constructor writes the fields directly, so
 * the starting values cause no such call.
 */
namespace Ixtelin.Welbevia.Model
{
    using Common;

    public partial class BrightnessModel : ObservableObjectModel
    {
        /// <summary>
        /// Both nullable flags start as false rather than null, the game logo starts on, and
        /// brightness starts at 50.
        /// </summary>
        public BrightnessModel()
        {
            this.isAnimation = false;
            this.isBrightnessEnabled = false;
            this.isBrightnessLogoAnimation = false;            
            this.brightnessValue = 50;
            this.isGameLogoOn = true;
        }

        public bool IsAnimation
        {
            get
            {
                return this.isAnimation;
            }
            set
            {
                if (this.isAnimation != value)
                {
                    // The old value is copied before the field is overwritten, so the call can
                    // report both values.
                    bool isAnimation = this.isAnimation;
                    this.isAnimation = value;
                    base.OnPropertyChanged<bool>("IsAnimation", isAnimation, value);
                }
            }
        }

        public bool IsGameLogoOn
        {
            get
            {
                return this.isGameLogoOn;
            }
            set
            {
                if (this.isGameLogoOn != value)
                {
                    bool isGameLogoOn = this.isGameLogoOn;
                    this.isGameLogoOn = value;
                    base.OnPropertyChanged<bool>("IsGameLogoOn", isGameLogoOn, value);
                }
            }
        }

        public bool? IsBrightnessEnabled
        {
            get
            {
                return this.isBrightnessEnabled;
            }
            set
            {
                bool? nullable = this.isBrightnessEnabled;
                bool? nullable2 = value;
                // Two nullables count as different if only one has a value or if their values
                // differ. For example, null against false gives false and false from
                // GetValueOrDefault, but HasValue differs, so it is still a change.
                if ((nullable.GetValueOrDefault() != nullable2.GetValueOrDefault()) || (nullable.HasValue != nullable2.HasValue))
                {
                    bool? isBrightnessEnabled = this.isBrightnessEnabled;
                    this.isBrightnessEnabled = value;
                    base.OnPropertyChanged<bool?>("IsBrightnessEnabled", isBrightnessEnabled, value);
                }
            }
        }

        public bool? IsBrightnessLogoAnimation
        {
            get
            {
                return this.isBrightnessLogoAnimation;
            }
            set
            {
                bool? nullable = this.isBrightnessLogoAnimation;
                bool? nullable2 = value;
                // The same null-aware test applies here, so setting true when the flag is already
                // true makes no call.
                if ((nullable.GetValueOrDefault() != nullable2.GetValueOrDefault()) || (nullable.HasValue != nullable2.HasValue))
                {
                    bool? isBrightnessLogoAnimation = this.isBrightnessLogoAnimation;
                    this.isBrightnessLogoAnimation = value;
                    base.OnPropertyChanged<bool?>("IsBrightnessLogoAnimation", isBrightnessLogoAnimation, value);
                }
            }
        }

        public int BrightnessValue
        {
            get
            {
                return this.brightnessValue;
            }
            set
            {
                // The setter checks no range, so any int is stored. For example, setting 60 from
                // the default passes old 50 and new 60.
                if (this.brightnessValue != value)
                {
                    int brightnessValue = this.brightnessValue;
                    this.brightnessValue = value;
                    base.OnPropertyChanged<int>("BrightnessValue", brightnessValue, value);
                }
            }
        }
    }
}
