using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// The logo lighting model's state: the effect the logo shows (Spectrum until set).
    /// </summary>
    public partial class LogoLightingModel
    {
        private EffectType effect;
    }
}
