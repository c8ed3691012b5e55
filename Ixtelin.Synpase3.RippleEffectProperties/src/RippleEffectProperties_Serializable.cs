/*
 * Plain data holder for a ripple setting in storable form. XmlSerializer uses it for the default
 * file, and Mapping fills it from a live RippleEffectProperties, turning the brush into a pattern
 * of colour stops.
 */
using Ixtelin.Welbevia.Common;
using System;

namespace Ixtelin.Synpase3.RippleEffectProperties
{
    [Serializable()]   //Mandatory Attribute
    public class RippleEffectProperties_Serializable
    {
        public RzPatternItem Pattern { get; set; }
        public Int32 Speed { get; set; }
        public UInt32 Width { get; set; }
        public UInt32 Pause { get; set; }
        public EffectPlaybackStart PlayBackStart { get; set; }
        public EffectPlaybackEnd PlayBackEnd { get; set; }
        public UInt32 Cycle { get; set; }

        /// <summary>
        /// XmlSerializer runs this constructor before reading, so any element missing from the XML
        /// keeps these values.
        /// </summary>
        public RippleEffectProperties_Serializable()
        {
            Pattern = new RzPatternItem();
            PlayBackStart = EffectPlaybackStart.Auto;
            PlayBackEnd = EffectPlaybackEnd.OneCycle;
            Cycle = 1;
        }

        /// <summary>
        /// Mapping of properties from main class to Serializable properties
        /// </summary>
        public void Mapping(RippleEffectProperties objProperty)
        {
            // Convert colors and offsetsTime into seperate lists
            var xPatternColors = new System.Collections.Generic.List<Contract.Common.RzColor>();
            var xPatternOffsets = new System.Collections.Generic.List<UInt32>();
            UtilityFunctions.GetColorsandOffsetsFromGradient(ref xPatternColors, ref xPatternOffsets, objProperty.ColorGradient);

            // Store them in Pattern, with the offsets (0 to 100) as stops from 0 to 1.
            Pattern = new RzPatternItem();
            // Colours and offsets are paired by index, giving one stop per colour; an offset of 25
            // becomes a stop of 0.25.
            for (int i = 0; i < xPatternColors.Count; i++)
            {
                Pattern.Stops.Add(new RzPatternStop() { Color = xPatternColors[i], Stop = xPatternOffsets[i] / 100.0 });
            }

            Speed = objProperty.Speed;
            Width = objProperty.Width;
            Pause = objProperty.Pause;
            PlayBackStart = objProperty.PlayBackStart;
            PlayBackEnd = objProperty.PlayBackEnd;
            Cycle = objProperty.Cycle;
        }
    }
}
