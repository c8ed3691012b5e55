/*
 * Groups lighting effects under a name for tooltip display, each entry carrying an effect type, a
 * name, a region and effect-specific properties. Setting an entry's Effect string builds a
 * matching properties object and fills its colours from the entry's Region, so Region has to be
 * assigned before Effect. EffectGroup is only a named container whose effect list starts empty.
 */
using System.Collections.Generic;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Welbevia.Common;
using Ixtelin.Synpase3.RippleEffectProperties;
using System.Windows.Media;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;

namespace Ixtelin.Welbevia.LightingEffectsModel
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;

    public class EffectGroup
    {
        #region ----Member Variables----

        private List<TooltipEffect> effectList;
        string name = "";
        #endregion
        #region ----Constructors----
        public EffectGroup(string name)
        {
            Name = name;
            // The list starts empty; because the setter accepts any list, callers may swap in a
            // shared list or null.
            EffectList = new List<TooltipEffect>();
        }
        #endregion

        #region Properties
        public List<TooltipEffect> EffectList
        {
            get { return effectList; }
            set { effectList = value; }
        }
        public string Name
        {
            set { name = value; }
            get { return name; }
        }
        #endregion

    }
    public class TooltipEffect
    {
        #region ----Member Variables----
        /// <summary>
        /// Holds the raw type string exactly as assigned, compared against EffectType member names
        /// rather than parsed into the enum.
        /// </summary>
        string effectType;
        string effectName;
        EffectRegion region;
        EffectPropertiesBase properties;

        /// <summary>
        /// Starts as an empty string while showRemaining starts false, so a fresh entry shows no
        /// extra text.
        /// </summary>
        string remainingEffects = "";
        bool showRemaining;
        #endregion
        public TooltipEffect()
        { }
        /// <summary>
        /// Each matching branch discards the previous Properties and builds a new object from the
        /// current Region. An unrecognised string is still stored, but Properties keeps its earlier
        /// value.
        /// </summary>
        public string Effect
        {
            set
            {
                effectType = value;
                // Uses case-sensitive equality with the enum's name, so "Static" matches while
                // "static" falls through every branch.
                if (effectType == EffectType.Static.ToString())
                {
                    Properties = new StaticEffectProperties();
                    (Properties as StaticEffectProperties).SelectedColor = UtilityFunctions.RzColorToColor(region.Colors[0]);
                }
                else if (effectType == EffectType.Breathing.ToString())
                {
                    // Reads Colors[0] and Colors[1], so the region must hold at least two colours
                    // here, as it must for Fire.
                    Properties = new BreathingEffectProperties();
                    (Properties as BreathingEffectProperties).Color1 = UtilityFunctions.RzColorToColor(region.Colors[0]);
                    (Properties as BreathingEffectProperties).Color2 = UtilityFunctions.RzColorToColor(region.Colors[1]);
                    (Properties as BreathingEffectProperties).IsRandom = region.RandomColor;
                }
                else if (effectType == EffectType.Wave.ToString())
                {
                    // Wave, Ripple and Starlight all turn the region's Colors and Stops into a
                    // single gradient instead of reading single colours.
                    Properties = new WaveEffectProperties();
                    (Properties as WaveEffectProperties).ColorGradient = UtilityFunctions.GetGradientColor(region.Colors, region.Stops);
                }
                else if (effectType == EffectType.Ripple.ToString())
                {
                    Properties = new RippleEffectProperties();
                    (Properties as RippleEffectProperties).ColorGradient = UtilityFunctions.GetGradientColor(region.Colors, region.Stops);
                }
                else if (effectType == EffectType.Starlight.ToString())
                {
                    Properties = new StarlightEffectProperties();
                    (Properties as StarlightEffectProperties).ColorGradient = UtilityFunctions.GetGradientColor(region.Colors, region.Stops);
                    (Properties as StarlightEffectProperties).IsRandom = region.RandomColor;
                }
                else if (effectType == EffectType.Reactive.ToString())
                {
                    // Reactive fills only Color1 from the first region colour.
                    Properties = new ReactiveEffectProperties();
                    (Properties as ReactiveEffectProperties).Color1 = UtilityFunctions.RzColorToColor(region.Colors[0]);
                }
                else if (effectType == EffectType.Fire.ToString())
                {
                    Properties = new FireEffectProperties();
                    (Properties as FireEffectProperties).TopColor = UtilityFunctions.RzColorToColor(region.Colors[0]);
                    (Properties as FireEffectProperties).BottomColor = UtilityFunctions.RzColorToColor(region.Colors[1]);
                }
            }
            get
            {
                // Returns the stored string even when no branch matched it.
                return effectType;
            }
        }
        /// <summary>
        /// Can be assigned directly, but a later Effect assignment replaces whatever was set here.
        /// </summary>
        public EffectPropertiesBase Properties
        {
            get { return properties; }
            set { properties = value; }
        }
        public string EffectName
        {
            set { effectName = value; }
            get { return effectName; }
        }
        /// <summary>
        /// Changing Region does not rebuild Properties. Reassign Effect afterwards to pick up the
        /// new colours.
        /// </summary>
        public EffectRegion Region
        {
            set { region = value; }
            get { return region; }
        }
        public string RemainingEffects
        {
            set { remainingEffects = value; }
            get { return remainingEffects; }
        }

        public bool ShowRemainig
        {
            set { showRemaining = value; }
            get { return showRemaining; }
        }
    }
}
