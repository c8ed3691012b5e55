/*
 * Serializable property bag holding default settings for each quick lighting effect: static,
 * breathing, ripple, reactive, starlight and wave. Each property maps one to one onto a private
 * field with no validation, so whatever a caller or serializer assigns is stored as is.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Ixtelin.Welbevia.Common
{
   [Serializable]
  public class QuickEffectDefaults
    {
       /// <summary>
       /// Colors are System.Windows.Media.Color structs, so an unset one is default(Color) with
       /// alpha and all channels zero.
       /// </summary>
       private Color _staic_Color;
       //breathing
       private Color _breathing_Color1;
       private Color _breathing_Color2;
       private bool _breathing_IsRandom;
       //ripple
       private Color _ripple_Color;
       //reactive
       private Color _reactive_Color;
       /// <summary>
       /// The unit is not fixed here; the value starts at 0 and any uint is accepted.
       /// </summary>
       private uint _reactive_Duration;
       //starlight
       private Color _starlight_Color1;
       private Color _starlight_Color2;
       private bool _starlight_IsRandom;
       private uint _starlight_Duration;
       //wave
       private Nullable<bool> _wave_check;

       /// <summary>
       /// A public parameterless constructor, which XmlSerializer needs to create an instance
       /// before setting its properties.
       /// </summary>
       public QuickEffectDefaults()
        {
        }
        public  Color Static_Color
        {
            get { return _staic_Color; }
            set { _staic_Color = value; }
        }

        public Color Breathing_Color1
        {
            get { return _breathing_Color1; }
            set { _breathing_Color1 = value; }
        }
        public Color Breathing_Color2
        {
            get { return _breathing_Color2; }
            set { _breathing_Color2 = value; }
        }
        public bool Breathing_IsRandom
        {
            get { return _breathing_IsRandom; }
            set { _breathing_IsRandom = value; }
        }

        public Color Ripple_Color
        {
            get { return _ripple_Color; }
            set { _ripple_Color = value; }
        }

        public Color Reactive_Color
        {
            get { return _reactive_Color; }
            set { _reactive_Color = value; }
        }
        public uint Reactive_Duration
        {
            get { return _reactive_Duration; }
            set { _reactive_Duration = value; }
        }

        public Color Starlight_Color1
        {
            get { return _starlight_Color1; }
            set { _starlight_Color1 = value; }
        }
        public Color Starlight_Color2
        {
            get { return _starlight_Color2; }
            set { _starlight_Color2 = value; }
        }
        public bool Starlight_IsRandom
        {
            get { return _starlight_IsRandom; }
            set { _starlight_IsRandom = value; }
        }
        public uint Starlight_Duration
        {
            get { return _starlight_Duration; }
            set { _starlight_Duration = value; }
        }
        /// <summary>
        /// Nullable so that null, distinct from false, can mark a wave setting that was never
        /// assigned; it starts as null.
        /// </summary>
        public Nullable<bool> Wave_check
        {
            get { return _wave_check; }
            set { _wave_check = value; }
        }
    }
}
