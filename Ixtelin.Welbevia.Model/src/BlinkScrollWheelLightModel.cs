/*
 * Stores a uint power level, starting at 5, and raises a change notification with old and new
 * values only when an assigned value differs.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class BlinkScrollWheelLightModel : ObservableObjectModel
    {
        public BlinkScrollWheelLightModel()
        {
            powerLevelValue = 5u;
        }

        public uint PowerLevelValue
        {
            get => powerLevelValue;
            set
            {
                if (powerLevelValue != value)
                {
                    // Saved before the assignment so the notification can still report the
                    // previous level.
                    var oldPower = powerLevelValue;

                    powerLevelValue = value;
                    OnPropertyChanged(nameof(PowerLevelValue), oldPower, value);
                }
            }
        }
    }
}
