/*
 * Holds a lighting effect setting that starts as Spectrum and raises a change notification
 * carrying the old and new values whenever it changes.
 */
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public partial class LogoLightingModel : ObservableObjectModel
    {
        public LogoLightingModel()
        {
            effect = EffectType.Spectrum;
        }

        public EffectType Effect
        {
            get => effect;
            set
            {
                // Assigning the current value again does nothing, so no notification is raised.
                if (effect != value)
                {
                    var previousValue = effect;
                    effect = value;

                    OnPropertyChanged(nameof(Effect), previousValue, value);
                }
            }
        }
    }
}
