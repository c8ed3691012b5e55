/*
 * Turns Chroma effect property objects into what editing screens need: a preview color for an LED,
 * a copy, a default set loaded from XML settings files, and a list of LEDs cut down by
 * effect-specific equality. Each method picks a branch from the exact runtime type or from an
 * EffectType value through an if-chain or switch. A kind of effect is handled only by the methods
 * that have a branch for it. The methods share no state and can be called in any order, relying
 * only on UtilityFunctions helpers, the effect property classes and their comparers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using System.Xml.Serialization;
using System.IO;
using System.Windows;


namespace Ixtelin.Welbevia.ChromaStudio.ChromaUtilities
{
    using EffectPropertiesBase = Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesBase;

    /// <summary>
    /// This static class holds utilities used by modules which involve Chroma Effects as well as the Chroma Studio module.
    /// </summary>
    public static class  ChromaUtilities
    {
        #region Methods

        /// <summary>
        /// Returns a new brush whose color stands for the effect on one LED. Branches compare
        /// GetType() with typeof, so only exact types match and a subclass of a listed type falls
        /// through every branch. Null or unmatched input returns the new brush with its color never
        /// assigned.
        /// </summary>
        public static SolidColorBrush getColorForLED(object properties)
        {
            SolidColorBrush brush = new SolidColorBrush();
            // Null means no effect is assigned; an empty brush is returned rather than throwing.
            if (properties == null)
            {
                return brush;
            }
            if (properties.GetType() == typeof(StaticEffectProperties))
            {
                StaticEffectProperties objProp = properties as StaticEffectProperties;
                brush.Color = objProp.SelectedColor;
            }
            else if (properties.GetType() == typeof(BreathingEffectProperties))
            {
                BreathingEffectProperties objProp = properties as BreathingEffectProperties;
                // Random mode has no single chosen color, so a fixed color parsed from a hex
                // string is shown instead.
                if (objProp.IsRandom)
                {
                    brush.Color = UtilityFunctions.ConvertStringToColor("#00ff00");
                }
                else if (objProp.Color1 != Colors.Transparent)
                {
                    brush.Color = objProp.Color1;
                }
                else
                {
                    brush.Color = objProp.Color2;
                }
            }
            else if (properties.GetType() == typeof(SpectrumEffectProperties))
            {
                //Spectrum is a bit tricky because colors are constant but they are different based on previous-neighbor LEDs
                //Hard code some color on the other hand
                brush.Color = Colors.Purple;
            }
            else if (properties.GetType() == typeof(ReactiveEffectProperties))
            {
                ReactiveEffectProperties objProp = properties as ReactiveEffectProperties;
                brush.Color = objProp.Color1;
            }
            else if (properties.GetType() == typeof(FireEffectProperties))
            {
                FireEffectProperties objProp = properties as FireEffectProperties;
                brush.Color = objProp.BottomColor;
            }
            else if (properties.GetType() == typeof(WaveEffectProperties))
            {
                WaveEffectProperties objProp = properties as WaveEffectProperties;
                // Gradient-based effects show the first color that
                // UtilityFunctions.GetFirstColorFromGradient takes from their gradient.
                brush.Color = UtilityFunctions.GetFirstColorFromGradient(objProp.ColorGradient);
            }
            else if (properties.GetType() == typeof(RippleEffectProperties))
            {
                RippleEffectProperties objProp = properties as RippleEffectProperties;
                brush.Color = UtilityFunctions.GetFirstColorFromGradient(objProp.ColorGradient);
            }
            else if (properties.GetType() == typeof(StarlightEffectProperties))
            {
                StarlightEffectProperties objProp = properties as StarlightEffectProperties;
                // Same rule as breathing: random starlight gets the fixed color, otherwise the
                // gradient's first color is used.
                if(objProp.IsRandom)
                {
                    brush.Color = UtilityFunctions.ConvertStringToColor("#00ff00");
                }
                else
                {
                    brush.Color = UtilityFunctions.GetFirstColorFromGradient(objProp.ColorGradient);
                }
            }
            return brush;
        }

        /// <summary>
        /// Returns a copy of an effect property object, typed as object so callers must cast it
        /// back. Static, Breathing, Spectrum, Reactive and Fire go through the generic
        /// UtilityFunctions.DeepCopy&lt;T&gt;, while Wave, Ripple, Starlight and AudioMeter use
        /// their own DeepCopy instance methods. Matching is by exact type, so a subclass of a
        /// listed type is not copied.
        /// </summary>
        public static object getDeepCopyProperties(object properties)
        {
            if (properties == null)
            {
                return null;
            }
            else if (properties.GetType() == typeof(StaticEffectProperties))
            {
                return UtilityFunctions.DeepCopy<StaticEffectProperties>(properties as StaticEffectProperties);
            }
            else if (properties.GetType() == typeof(BreathingEffectProperties))
            {
                return UtilityFunctions.DeepCopy<BreathingEffectProperties>(properties as BreathingEffectProperties);
            }
            else if (properties.GetType() == typeof(SpectrumEffectProperties))
            {
                return UtilityFunctions.DeepCopy<SpectrumEffectProperties>(properties as SpectrumEffectProperties);
            }
            else if (properties.GetType() == typeof(ReactiveEffectProperties))
            {
                return UtilityFunctions.DeepCopy<ReactiveEffectProperties>(properties as ReactiveEffectProperties);
            }
            else if (properties.GetType() == typeof(FireEffectProperties))
            {
                return UtilityFunctions.DeepCopy<FireEffectProperties>(properties as FireEffectProperties);
            }
            else if (properties.GetType() == typeof(WaveEffectProperties))
            {
                // These four types supply their own DeepCopy method in place of the generic
                // helper.
                WaveEffectProperties objProp = properties as WaveEffectProperties;
                return objProp.DeepCopy();
            }
            else if (properties.GetType() == typeof(RippleEffectProperties))
            {
                RippleEffectProperties objProp = properties as RippleEffectProperties;
                return objProp.DeepCopy();
            }
            else if (properties.GetType() == typeof(StarlightEffectProperties))
            {
                StarlightEffectProperties objProp = properties as StarlightEffectProperties;
                return objProp.DeepCopy();
            }
            else if (properties.GetType() == typeof(AudioMeterEffectProperties))
            {
                AudioMeterEffectProperties objProp = properties as AudioMeterEffectProperties;
                return objProp.DeepCopy();
            }
            // An unrecognised type ends here with null, the same result as null input, so a caller
            // cannot tell the two cases apart.
            return null;
        }

        /// <summary>
        /// Builds default properties for an effect kind by deserializing
        /// Chroma_&lt;kind&gt;_Default.xml from the UI settings folder. An EffectType with no case
        /// returns null. A missing file makes the StreamReader constructor throw
        /// FileNotFoundException and malformed XML makes Deserialize throw
        /// InvalidOperationException; neither is caught here, so callers receive the exception.
        /// </summary>
        public static EffectPropertiesBase GetDefaultProperties(EffectType objType)
        {
            EffectPropertiesBase propRes = null;
            StreamReader objReader;
            XmlSerializer objReaderSerializer;
            switch (objType)
            {
                case EffectType.Static:
                    objReaderSerializer = new XmlSerializer(typeof(StaticEffectProperties));
                    // The path joins the settings folder and the file name with a backslash, e.g.
                    // a settings path of Settings gives Settings\Chroma_Static_Default.xml.
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Static_Default.xml");
                    StaticEffectProperties objPropS;
                    objPropS = new StaticEffectProperties();
                    // Static, Breathing, Fire, Reactive and Spectrum files hold the live type
                    // itself, so the deserialized object is returned directly.
                    propRes = (StaticEffectProperties)objReaderSerializer.Deserialize(objReader);
                    break;
                case EffectType.Breathing:
                    objReaderSerializer = new XmlSerializer(typeof(BreathingEffectProperties));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Breathing_Default.xml");
                    BreathingEffectProperties objPropB;
                    objPropB = new BreathingEffectProperties();
                    propRes = (BreathingEffectProperties)objReaderSerializer.Deserialize(objReader);
                    break;
                case EffectType.Fire:
                    objReaderSerializer = new XmlSerializer(typeof(FireEffectProperties));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Fire_Default.xml");
                    FireEffectProperties objPropF;
                    objPropF = new FireEffectProperties();
                    propRes = (FireEffectProperties)objReaderSerializer.Deserialize(objReader);
                    break;
                case EffectType.Reactive:
                    objReaderSerializer = new XmlSerializer(typeof(ReactiveEffectProperties));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Reactive_Default.xml");
                    ReactiveEffectProperties objPropRE;
                    objPropRE = new ReactiveEffectProperties();
                    propRes = (ReactiveEffectProperties)objReaderSerializer.Deserialize(objReader);
                    break;
                case EffectType.Ripple:
                    // Ripple's file is read as the serializable form, so the serializer must be
                    // built for that type and not for RippleEffectProperties.
                    objReaderSerializer = new XmlSerializer(typeof(RippleEffectProperties_Serializable));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Ripple_Default.xml");
                    RippleEffectProperties_Serializable objSerializableR;
                    objSerializableR = new RippleEffectProperties_Serializable();
                    objSerializableR = (RippleEffectProperties_Serializable)objReaderSerializer.Deserialize(objReader);
                    RippleEffectProperties objPropR = new RippleEffectProperties();
                    // MappingOnRefresh transfers the deserialized values onto a new live object;
                    // propRes receives the live object, not the serializable one.
                    objPropR.MappingOnRefresh(objSerializableR);
                    propRes = objPropR;
                    break;
                case EffectType.Spectrum:
                    objReaderSerializer = new XmlSerializer(typeof(SpectrumEffectProperties));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Spectrum_Default.xml");
                    SpectrumEffectProperties objPropSp;
                    objPropSp = new SpectrumEffectProperties();
                    propRes = (SpectrumEffectProperties)objReaderSerializer.Deserialize(objReader);
                    break;
                case EffectType.Starlight:
                    // Starlight follows the same two-step load as Ripple: deserialize the
                    // serializable form, then map it onto a fresh live object.
                    objReaderSerializer = new XmlSerializer(typeof(StarlightEffectProperties_Serializable));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Starlight_Default.xml");
                    StarlightEffectProperties_Serializable objSerializableS;
                    objSerializableS = new StarlightEffectProperties_Serializable();
                    objSerializableS = (StarlightEffectProperties_Serializable)objReaderSerializer.Deserialize(objReader);
                    StarlightEffectProperties objPropSt = new StarlightEffectProperties();
                    objPropSt.MappingOnRefresh(objSerializableS);
                    propRes = objPropSt;
                    break;
                case EffectType.AudioMeter:
                    // AudioMeter is also loaded in two steps, through its serializable form and
                    // MappingOnRefresh.
                    objReaderSerializer = new XmlSerializer(typeof(AudioMeterEffectProperties_Serializable));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_AudioMeter_Default.xml");
                    AudioMeterEffectProperties_Serializable objSerializableA;
                    objSerializableA = new AudioMeterEffectProperties_Serializable();
                    objSerializableA = (AudioMeterEffectProperties_Serializable)objReaderSerializer.Deserialize(objReader);
                    AudioMeterEffectProperties objPropA = new AudioMeterEffectProperties();
                    objPropA.MappingOnRefresh(objSerializableA);
                    propRes = objPropA;
                    break;
                case EffectType.Wave:
                    // Wave is loaded through its own serializable class, whose exact type the
                    // serializer must use to read the Wave file.
                    objReaderSerializer = new XmlSerializer(typeof(WaveEffectPoperties_Serializable));
                    objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Wave_Default.xml");
                    WaveEffectPoperties_Serializable objSerializable;
                    objSerializable = new WaveEffectPoperties_Serializable();
                    objSerializable = (WaveEffectPoperties_Serializable)objReaderSerializer.Deserialize(objReader);
                    WaveEffectProperties objPropW = new WaveEffectProperties();
                    objPropW.MappingOnRefresh(objSerializable);
                    propRes = objPropW;
                    break;
            }
            // Null here means objType matched no case.
            return propRes;
        }

        /// <summary>
        /// Reduces a list of LEDs so that LEDs the effect type's comparer treats as equal appear
        /// once. Each case hands LINQ Distinct the comparer for that effect kind, so which
        /// DeviceLED data decides equality is up to that comparer, not this method. For every
        /// listed case a null listLED makes Distinct throw ArgumentNullException.
        /// </summary>
        public static List<DeviceLED> GetDistinctEffect(List<DeviceLED> listLED, EffectType objType)
        {
            // Starts empty so an EffectType with no case yields an empty list rather than null.
            List<DeviceLED> listLEDResult = new List<DeviceLED>();
            switch (objType)
            {
                case EffectType.Static:
                    // ToList runs the deferred Distinct now; the returned list is new, but its
                    // DeviceLED entries are the same objects as in listLED.
                    listLEDResult = listLED.Distinct(new StaticEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Breathing:
                    listLEDResult = listLED.Distinct(new BreathingEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Fire:
                    listLEDResult = listLED.Distinct(new FireEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Reactive:
                    listLEDResult = listLED.Distinct(new ReactiveEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Ripple:
                    listLEDResult = listLED.Distinct(new RippleEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Spectrum:
                    listLEDResult = listLED.Distinct(new SpectrumEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Starlight:
                    listLEDResult = listLED.Distinct(new StarlightEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.AudioMeter:
                    listLEDResult = listLED.Distinct(new AudioMeterEffectPropertiesComparer()).ToList();
                    break;
                case EffectType.Wave:
                    listLEDResult = listLED.Distinct(new WaveEffectPropertiesComparer()).ToList();
                    break;
            }
            // For a matched type the list holds at most as many LEDs as listLED and is empty when
            // listLED is empty.
            return listLEDResult;
        }

        #endregion
    }
}
