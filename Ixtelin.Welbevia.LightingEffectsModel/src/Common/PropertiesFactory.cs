/*
 * Builds a new default-constructed settings object for a lighting effect type and returns it as
 * the shared EffectPropertiesBase, so callers can hold the settings of any effect through one
 * type.
 */
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.AudioMeterEffectProperties;


namespace Ixtelin.Welbevia.Common
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;

    /// <summary>
    /// Maps an effect type to a fresh settings object with that type's constructor defaults.
    /// Nothing is read from the XML default files here.
    /// </summary>
    public static class PropertiesFactory
    {
        /// <summary>
        /// Each call returns a new instance, so callers can change the result without touching
        /// objects held elsewhere. Any EffectType value with no case here yields null, so callers
        /// must check the result before using it.
        /// </summary>
        public static EffectPropertiesBase getProperties(EffectType effectType)
        {

            // Each case maps exactly one EffectType member to its own properties class.
            switch (effectType)
            {
                case EffectType.Breathing:
                    {
                        return new BreathingEffectProperties();
                    }
                case EffectType.Reactive:
                    {
                        return new ReactiveEffectProperties();
                    }
                case EffectType.Ripple:
                    {
                        return new RippleEffectProperties();
                    }
                case EffectType.Spectrum:
                    {
                        return new SpectrumEffectProperties();
                    }
                case EffectType.Starlight:
                    {
                        return new StarlightEffectProperties();
                    }
                // AudioMeter and Spectrum have cases here but none in TooltipEffect.Effect, so a
                // tooltip given either type string keeps its earlier Properties.
                case EffectType.AudioMeter:
                    {
                        return new AudioMeterEffectProperties();
                    }
                // Static keeps its constructor's SelectedColor here, while TooltipEffect.Effect
                // overwrites that colour with the region's first colour.
                case EffectType.Static:
                    {
                        return new StaticEffectProperties();
                    }
                case EffectType.Wave:
                    {
                        return new WaveEffectProperties();
                    }
                case EffectType.Fire:
                    {

                        return new FireEffectProperties();
                    }
                // NONE falls here and gets null, so a new LightingEffects starts with null
                // Properties until EffectType is set to a mapped value.
                default:
                    {
                        return null;
                    }
            }

        }


    }



}
