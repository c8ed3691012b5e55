/*
 * Holds the settings of a starlight lighting effect (a colour gradient, a random-colour flag and a
 * duration) and turns them into regions for the backend. The first construction reads defaults
 * from an XML file into a static field that every later instance reuses.
 * StarlightEffectPropertiesComparer groups LEDs whose assigned starlight effects hold equal
 * settings. GetRegions uses it to build one region per distinct setting across all given devices.
 * The serializable class carries the same values in a form XmlSerializer can read, with the
 * gradient stored as a pattern of colour stops.
 */
#region Using Directives

using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;

#endregion Using Directives

namespace Ixtelin.Synpase3.StarlightEffectProperties
{
    public class StarlightEffectProperties : EffectPropertiesBase
    {
        #region Instance fields and properties

        /// <summary>
        /// The constructor's Mapping call does not set this field, so a new instance has a null
        /// gradient until one is assigned.
        /// </summary>
        private LinearGradientBrush colorGradient;
        private bool isRandom;
        private EffectDuration objEffectDuration;
        /// <summary>
        /// Shared by all instances and loaded once, when the first constructor finds it null.
        /// </summary>
        private static StarlightEffectProperties_Serializable defaults;

        /// <summary>
        /// Mapping copies only IsRandom and the duration from the defaults, so ColorGradient starts
        /// null.
        /// </summary>
        public StarlightEffectProperties()
        {
            if (defaults == null)
            {
                ReadDefaults();
            }
            Mapping(defaults);
        }

        public bool IsRandom
        {
            get
            {
                return isRandom;
            }
            set
            {
                // Assigning the current value again raises no change event; only a real change
                // reports both old and new values.
                if (isRandom != value)
                {
                    bool oldValue = isRandom;
                    isRandom = value;
                    OnPropertyChanged<bool>("IsRandom", oldValue, value);
                }
            }
        }

        public LinearGradientBrush ColorGradient
        {
            get
            {
                return colorGradient;
            }
            set
            {
                // LinearGradientBrush is compared by reference here, so a distinct brush with
                // identical stops still counts as a change.
                if (colorGradient != value)
                {
                    LinearGradientBrush oldValue = colorGradient;
                    colorGradient = value;
                    OnPropertyChanged<LinearGradientBrush>("ColorGradient", oldValue, value);
                }
            }
        }

        public EffectDuration EffectDurationValue
        {
            get
            {
                return objEffectDuration;
            }
            set
            {
                if (objEffectDuration != value)
                {
                    EffectDuration oldValue = objEffectDuration;
                    objEffectDuration = value;
                    // The event name differs from the property name, so listeners must match
                    // "EffectDurations".
                    OnPropertyChanged<EffectDuration>("EffectDurations", oldValue, value);
                }
            }
        }
        #endregion Instance fields and properties

        #region Methods

        /// <summary>
        ///	Method used to save variables
        /// </summary>
        public override void Save()
        {
            base.Save();
        }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Synapse API Call for comparing any two instances of data
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>

        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            // The result is true only when gradient, duration and random flag all match those of
            // obj.
            bool returnValue = false;
            bool blnComparegradients = false;
            if (obj == null)
            {
                return returnValue;
            }
            if (obj != null)
            {
                // A string argument yields false before the cast below is reached.
                if (obj.GetType() == typeof(String))
                {
                    return false;
                }
            }
            // Two null gradients count as equal only when compareNullGradients is true; in every
            // other case ComapreGradients decides.
            if (compareNullGradients && ((StarlightEffectProperties)obj).ColorGradient == null && ColorGradient == null)
            {
                blnComparegradients = true;
            }
            else
                blnComparegradients = UtilityFunctions.ComapreGradients(this.ColorGradient, ((StarlightEffectProperties)obj).ColorGradient);

            if (blnComparegradients && this.EffectDurationValue == ((StarlightEffectProperties)obj).EffectDurationValue && this.IsRandom == ((StarlightEffectProperties)obj).IsRandom)
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Synapse API call to refresh LED's assigned material data accordingly
        /// </summary>
        /// <param name="listLEDs"></param>
        /// <returns></returns>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // Distinct keeps the first LED of each group of equal settings, in input order. For
            // example, if LEDs A and C carry equal starlight settings and B differs, the result is
            // A, B.
            List<DeviceLED> returnValue = listLEDs.Distinct(new StarlightEffectPropertiesComparer()).ToList();
            return returnValue;
        }

        /// <summary>
        /// Synapse API Call to get mapping of LED material data around devices on editor canvas
        /// </summary>
        /// <param name="objDeviceList"></param>
        /// <returns></returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            List<EffectRegion> objEffectRegion = new List<EffectRegion>();

            // LEDs from every device are pooled so that equal settings on different devices share
            // one region.
            List<DeviceLED> deviceLEDs = new List<DeviceLED>();
            foreach (DeviceInfo objDevice in objDeviceList)
            {
                deviceLEDs.AddRange(objDevice.LEDs);
            }

            // An empty device list, or devices without LEDs, gives an empty region list.
            if (deviceLEDs.Count > 0)
            {
                foreach (DeviceLED objDistinctEffect in deviceLEDs.Distinct(new StarlightEffectPropertiesComparer()).ToList())
                {
                    EffectRegion objTempRegion = new EffectRegion();

                    List<RzColor> clrs = new List<RzColor>();
                    List<uint> stop = new List<uint>();
                    // LEDs whose effect is not a StarlightEffectProperties produce no region.
                    if (objDistinctEffect.AssignedEffect is StarlightEffectProperties)
                    {
                        // The gradient is split into parallel lists of colours and offsets, which
                        // become the region's colours and stops.
                        UtilityFunctions.GetColorsandOffsetsFromGradient(ref clrs, ref stop, ((StarlightEffectProperties)objDistinctEffect.AssignedEffect).ColorGradient);
                        objTempRegion.Colors = clrs;
                        objTempRegion.Stops = stop;
                        objTempRegion.RandomColor = ((StarlightEffectProperties)objDistinctEffect.AssignedEffect).IsRandom;
                        objTempRegion.Duration = UtilityFunctions.AssignEffectDurationtoBackend(((StarlightEffectProperties)objDistinctEffect.AssignedEffect).EffectDurationValue);
                        // Every device in the input is visited for each distinct setting, not only
                        // the device the representative LED came from.
                        foreach (var objSingleDevice in objDeviceList)
                        {
                            // The plugged device with the same Product_ID supplies the identity
                            // fields. If none is plugged, objDevice stays a blank Device and is
                            // still used as the cell key.
                            Device deviceBytes = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();

                            Device objDevice = new Device();
                            if (deviceBytes != null)
                            {
                                objDevice.Product_ID = deviceBytes.Product_ID;
                                objDevice.Edition_ID = deviceBytes.Edition_ID;
                                objDevice.Type = deviceBytes.Type;
                                objDevice.Name = deviceBytes.Name;
                                objDevice.Handle = deviceBytes.Handle;
                                objDevice.Serial_Number = deviceBytes.Serial_Number;
                                objDevice.Vendor_ID = deviceBytes.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }

                            // Selects this device's LEDs whose starlight settings compare equal to
                            // the representative one, with the null-gradient shortcut off.
                            List<DeviceLED> leds = objSingleDevice.LEDs.FindAll(p => ((p.AssignedEffect).GetType() == typeof(StarlightEffectProperties) && ((StarlightEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect, false))).ToList();
                            if (leds.Count() > 0)
                            {
                                //Mouse Pad workaround
                                if (objTempRegion.Cells.Where(p => (p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == ((uint)DeviceType.Mousepad))).Count() == 0)
                                {
                                    objTempRegion.Cells.Add(objDevice, new List<DeviceCell>());
                                }
                                foreach (var objLED in leds)
                                {
                                    // Each matching LED contributes one cell, addressed by its row
                                    // and column on this device.
                                    objTempRegion.AddCell(objDevice, objLED.Row, objLED.Column);
                                }
                            }
                        }
                        // The region is added even when no device had matching LEDs, in which case
                        // it holds only empty cell lists or none.
                        objEffectRegion.Add(objTempRegion);
                    }
                }
            }
            return objEffectRegion;
        }

        /// <summary>
        /// Synapse API Call to create deep copies of material data
        /// </summary>
        /// <returns></returns>
        public StarlightEffectProperties DeepCopy()
        {
            // The constructor applies the defaults first; the lines below then overwrite all three
            // settings.
            StarlightEffectProperties objStarlightEffectProperties = new StarlightEffectProperties();
            if (this.ColorGradient != null)
            {
                // A null gradient stays null on the copy. Otherwise the brush is cloned so the two
                // instances do not share one brush.
                objStarlightEffectProperties.ColorGradient = this.ColorGradient.Clone();
            }
            objStarlightEffectProperties.IsRandom = this.IsRandom;
            // The duration goes through the helper rather than being assigned directly, so the
            // copy gets its value from UtilityFunctions.DeepCopy.
            objStarlightEffectProperties.EffectDurationValue = UtilityFunctions.DeepCopy(this.EffectDurationValue);
            return objStarlightEffectProperties;
        }

        /// <summary>
        /// Method to map Extra data for Undo Redo
        /// </summary>
        /// <param name="objProperty"></param>

        public void MappingOnRefresh(StarlightEffectProperties_Serializable objProperty)
        {
            // Unlike Mapping, this also rebuilds the gradient from the stored pattern. Each
            // assignment goes through a setter, so every value that changes raises its event.
            ColorGradient = UtilityFunctions.ToGradient(objProperty.Pattern);
            IsRandom = objProperty.IsRandom;
            EffectDurationValue = objProperty.EffectDurationValue;
        }

        /// <summary>
        ///    Method used to map properties from defaults
        /// </summary>
        /// <param name="objProperty"></param>
        public void Mapping(StarlightEffectProperties_Serializable objProperty)
        {
            // The gradient is left untouched, which is why a new instance built from the defaults
            // has no gradient.
            IsRandom = objProperty.IsRandom;
            EffectDurationValue = objProperty.EffectDurationValue;
        }

        /// <summary>
        /// Method used to read defaults from XML file
        /// </summary>
        private void ReadDefaults()
        {
            // defaults is non-null from here on. If opening or deserializing the file throws, the
            // exception leaves the constructor, and the next construction skips reading and maps
            // this empty instance.
            defaults = new StarlightEffectProperties_Serializable();
            XmlSerializer xmlserializer = new XmlSerializer(typeof(StarlightEffectProperties_Serializable));
            // The file is read from the folder returned by GetUISettingsPath.
            StreamReader reader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\Chroma_Starlight_Default.xml");
            defaults = (StarlightEffectProperties_Serializable)xmlserializer.Deserialize(reader);
        }

        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            // Undo and redo changes are passed straight to the base class with no
            // starlight-specific handling.
            base.OnUndoRedoPropertiesChanged(e);
        }

        public override List<string> GetDefaultNames()
        {
            // These are the display names of the effect, one per language, with English first; the
            // French and English entries are the same word.
            return new List<string> {"Starlight",
                                     "Sternenfunkeln",   // German (Germany)
                                     "Luz estelar",      // Spanish (Spain)
                                     "Starlight",        // French (France)
                                     "スターライト",      // Japanese (Japan)
                                     "스타라이트",        // Korean (Korea)
                                     "Brilho estelar",   // Portuguese (Brazil)
                                     "Свет звезд",       // Russian (Russia)
                                     "星光效果",          // Chinese simplified (China)
                                     "星光效果"           // Chinese traditional (Taiwan)
            };
        }
        #endregion Methods
    }

    /// <summary>
    /// The comparer treats two LEDs as equal when both carry starlight effects whose gradient,
    /// duration and random flag match, and Distinct relies on this.
    /// </summary>
    public class StarlightEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            //Check whether the compared objects reference the same data.
            if (Object.ReferenceEquals(x, y)) return true;

            //Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            // The rules match Compare with the null-gradient shortcut off. A non-starlight effect
            // on x always gives false, even when compared with an identical LED reached by a
            // different reference.
            if (x.AssignedEffect is StarlightEffectProperties && x.AssignedEffect.GetType() == typeof(StarlightEffectProperties) && y.AssignedEffect.GetType() == typeof(StarlightEffectProperties))
            {
                return UtilityFunctions.ComapreGradients(((StarlightEffectProperties)x.AssignedEffect).ColorGradient, ((StarlightEffectProperties)y.AssignedEffect).ColorGradient) && ((StarlightEffectProperties)x.AssignedEffect).EffectDurationValue == ((StarlightEffectProperties)y.AssignedEffect).EffectDurationValue && ((StarlightEffectProperties)x.AssignedEffect).IsRandom == ((StarlightEffectProperties)y.AssignedEffect).IsRandom;
            }
            else
                return false;
        }

        // If Equals() returns true for a pair of objects  
        // then GetHashCode() must return the same value for these objects.
        public int GetHashCode(DeviceLED objLED)
        {
            //Check whether the object is null 
            if (Object.ReferenceEquals(objLED, null)) return 0;

            // Every non-starlight effect hashes to 0, so such LEDs share one bucket and Equals
            // then separates them.
            if (!(objLED.AssignedEffect.GetType() == typeof(StarlightEffectProperties)) || !(objLED.AssignedEffect is StarlightEffectProperties))
            {
                return 0;
            }
            // A null gradient contributes 0 to the hash; any other gradient goes through
            // getGradientHashCode.
            int hashGradients = (((StarlightEffectProperties)(objLED.AssignedEffect)).ColorGradient == null) ? 0 : UtilityFunctions.getGradientHashCode(((StarlightEffectProperties)(objLED.AssignedEffect)).ColorGradient);

            int hashDuration = ((StarlightEffectProperties)(objLED.AssignedEffect)).EffectDurationValue.GetHashCode();

            // The three parts are combined with XOR. Equal settings give equal parts and so equal
            // hashes, which keeps the comparer consistent with Equals.
            int hashRandom = ((StarlightEffectProperties)(objLED.AssignedEffect)).IsRandom.GetHashCode();

            //Calculate the hash code for the object.
            return hashGradients ^ hashDuration ^ hashRandom;
        }
    }

    #region Serializable Class

    /// <summary>
    /// Public settable properties and a parameterless constructor let XmlSerializer build this type
    /// from the defaults file.
    /// </summary>
    [Serializable]
    public class StarlightEffectProperties_Serializable
    {
        public RzPatternItem Pattern { get; set; }
        public bool IsRandom { get; set; }
        public EffectDuration EffectDurationValue { get; set; }

        public StarlightEffectProperties_Serializable()
        {
            // A new instance starts with an empty pattern rather than a null one.
            Pattern = new RzPatternItem();
        }

        /// <summary>
        /// Method to map the serializable class
        /// </summary>
        /// <param name="objProperty"></param>
        public void Mapping(StarlightEffectProperties objProperty)
        {
            List<RzColor> clrs = new List<RzColor>();
            List<uint> stop = new List<uint>();
            // Colours and offsets are taken from the gradient and stored in Pattern, with the
            // offsets (0 to 100) as stops from 0 to 1.
            UtilityFunctions.GetColorsandOffsetsFromGradient(ref clrs, ref stop, objProperty.ColorGradient);
            // A fresh pattern is created so that stops from an earlier mapping do not pile up.
            Pattern = new RzPatternItem();
            for (int i = 0; i < clrs.Count; i++)
            {
                // Dividing by 100.0 keeps the result fractional, so an offset of 25 becomes 0.25;
                // integer division would turn every offset below 100 into 0.
                Pattern.Stops.Add(new RzPatternStop() { Color = clrs[i], Stop = stop[i] / 100.0 });
            }
            // The flag and the duration are copied as they are, with no conversion.
            IsRandom = objProperty.IsRandom;
            EffectDurationValue = objProperty.EffectDurationValue;
        }
    }

    #endregion Serializable Class
}
