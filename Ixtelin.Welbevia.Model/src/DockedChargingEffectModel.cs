namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;

    /// <summary>
    /// Holds a charging effect choice and a color string, and raises a change notification with the
    /// old and new values only when an assigned value differs from the current one.
    /// </summary>
    public class DockedChargingEffectModel : ObservableObjectModel
    {
        private ChargingEffectOptions selectedEffect;
        private string selectedColor;

        public DockedChargingEffectModel()
        {
            this.selectedEffect = ChargingEffectOptions.BatteryLevelIndicator;
            // Defaults the color to a hex string.
            this.selectedColor = "#00FF00";
        }

        public ChargingEffectOptions SelectedEffect
        {
            get
            {
                return this.selectedEffect;
            }

            set
            {
                // Assigning the current value again raises no notification.
                if (this.selectedEffect != value)
                {
                    var old = this.selectedEffect;

                    this.selectedEffect = value;
                    this.OnPropertyChanged(nameof(this.SelectedEffect), old, value);
                }
            }
        }

        public string SelectedColor
        {
            get
            {
                return this.selectedColor;
            }

            set
            {
                // String != compares contents, so an equal string with different identity is
                // treated as unchanged.
                if (this.selectedColor != value)
                {
                    var old = this.selectedColor;

                    this.selectedColor = value;
                    this.OnPropertyChanged(nameof(this.SelectedColor), old, value);
                }
            }
        }
    }

    public enum ChargingEffectOptions
    {
        /// <summary>
        /// As the first member, this is the enum's default value (0).
        /// </summary>
        BatteryLevelIndicator,
        CurrentLightingEffect,
        None
    }
}
