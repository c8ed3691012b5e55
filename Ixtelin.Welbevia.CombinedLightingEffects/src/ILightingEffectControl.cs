using System.Threading.Tasks;

namespace Ixtelin.Welbevia.CombinedLightingEffects
{
    /// <summary>
    /// A device's own quick-effects control that CombinedLightingEffects can host in place of the
    /// default LightingEffectsCtl (OnLoadOverloaded). OnLoad reads the device's effect from the
    /// service and fills the control; CombinedLightingEffects calls it when the control is placed
    /// and again when the language changes.
    /// </summary>
    public interface ILightingEffectControl
    {
        Task OnLoad();
    }
}
