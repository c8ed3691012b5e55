using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;

namespace Ixtelin.Synpase3.AudioMeterEffectProperties
{
    /// <summary>
    /// Class holds the properties of the  selected effect.
    /// </summary>
    public class AudioMeterEffectProperties : EffectPropertiesBase
    {
        #region Class Variables

        private LinearGradientBrush colorGradient;
        private EffectDuration objEffectDuration;
        private static AudioMeterEffectProperties_Serializable defaults;
        #endregion

        #region Consturctor

        public AudioMeterEffectProperties()
        {
            // The defaults are read from XML only once and kept in a static field shared by every
            // instance. Later constructors reuse them and do not touch the file again.
            if (defaults == null)
                ReadDefaults();
            // Only the duration is taken from the defaults here. ColorGradient stays null until it
            // is assigned, and Compare returns false while it is null.
            Mapping(defaults);

        }
        #endregion

        #region Properties


        public LinearGradientBrush ColorGradient
        {
            get { return colorGradient; }
            set
            {
                if (colorGradient != value)
                {
                    var temp = colorGradient;
                    colorGradient = value;
                    // The old and new values are passed on, which lets the change be undone or
                    // redone through OnUndoRedoPropertiesChanged.
                    OnPropertyChanged("ColorGradient", temp, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the effect duration value..
        /// </summary>
        public EffectDuration EffectDurationValue
        {
            get { return objEffectDuration; }
            set
            {
                if (objEffectDuration != value)
                {
                    EffectDuration temp = objEffectDuration;
                    objEffectDuration = value;
                    // The change is raised as "EffectDurations", not as the property name.
                    // Listeners must match this exact string.
                    OnPropertyChanged("EffectDurations", temp, value);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Implements Save function.
        /// </summary>
        public override void Save()
        {
            base.Save();
        }
        /// <summary>
        /// Implements Clear() function.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }
        /// <summary>
        /// Implements Compare() function of abstract class.
        /// </summary>
        /// <param name="obj">Properties object for current layout.</param>
        /// <returns></returns>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {

            var status = false;
            // A null argument or an unset gradient on this instance always compares as unequal.
            // compareNullGradients is not used here.
            if (obj == null || colorGradient == null)
                return status;
            // A string argument is rejected before the cast below. Any other type that is not
            // AudioMeterEffectProperties still reaches the cast.
            if (obj != null && obj.GetType() == typeof (string))
                return status;

            if (UtilityFunctions.ComapreGradients(ColorGradient, ((AudioMeterEffectProperties)obj).ColorGradient) && EffectDurationValue == ((AudioMeterEffectProperties)obj).EffectDurationValue)
                status = true;

            return status;
        }
        /// <summary>
        /// Derived from EffectPropertiesBase. This is pure virtual function. Applications efect 
        /// should implement this function
        /// </summary>
        /// <param name="listLEDs"></param>
        /// <returns></returns>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            return listLEDs.Distinct(new AudioMeterEffectPropertiesComparer()).ToList();
        }

        /// <summary>
        /// Derived from EffectPropertiesBase. This is virtual function. Applications efect 
        /// should implement this function to get region for setting Layout
        /// </summary>
        /// <param name="objDeviceList"></param>
        /// <returns></returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            var listRegions = new List<EffectRegion>();

            var listAllLEDs = new List<DeviceLED>();
            foreach (var objDevice in objDeviceList)
            {
                listAllLEDs.AddRange(objDevice.LEDs);
            }


            if (listAllLEDs.Count > 0)
            {
                // Each distinct effect setting becomes one region, and that region spans the
                // matching LEDs on every device in objDeviceList.
                var listDistinctEffects = listAllLEDs.Distinct(new AudioMeterEffectPropertiesComparer()).ToList();
                foreach (var objDistinctEffect in listDistinctEffects)
                {
                    var objRegion = new EffectRegion();
                    var colors = new List<RzColor>();
                    var offsets = new List<uint>();

                    // Distinct can keep a representative whose effect is of another type. Such
                    // groups produce no region.
                    if (objDistinctEffect.AssignedEffect is AudioMeterEffectProperties)
                    {

                        UtilityFunctions.GetColorsandOffsetsFromGradient(ref colors, ref offsets, ((AudioMeterEffectProperties)objDistinctEffect.AssignedEffect).ColorGradient);
                        objRegion.Colors = colors;
                        objRegion.Stops = offsets;
                        objRegion.Duration =UtilityFunctions.AssignEffectDurationtoBackend(((AudioMeterEffectProperties)objDistinctEffect.AssignedEffect).EffectDurationValue);

                        foreach (var objSingleDevice in objDeviceList)
                        {
                            // Looks up the plugged-in device with the same Product_ID so its
                            // identity fields go into the region key. If nothing is plugged in
                            // with that ID, objDevice keeps the defaults of a new Device.
                            Device temp = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            Device objDevice = new Device();
                            if (temp != null)
                            {

                                objDevice.Product_ID = temp.Product_ID;
                                objDevice.Edition_ID = temp.Edition_ID;
                                objDevice.Type = temp.Type;
                                objDevice.Name = temp.Name;
                                objDevice.Handle = temp.Handle;
                                objDevice.Serial_Number = temp.Serial_Number;
                                objDevice.Vendor_ID = temp.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }

                            // Picks this device's LEDs whose effect has the exact
                            // AudioMeterEffectProperties type and matches the grouped effect. The
                            // type is checked first, so the cast inside the lambda never runs on
                            // another effect type.
                            var ledIndices = objSingleDevice.LEDs.FindAll(p =>

                                 p.AssignedEffect.GetType() == typeof(AudioMeterEffectProperties) &&
                                ((AudioMeterEffectProperties)p.AssignedEffect).
                                    Compare(objDistinctEffect.AssignedEffect)).ToList();

                            if (ledIndices.Count() > 0)
                            {
                                // A device gets a new cell list only if the region has no keyboard
                                // entry with the same Product_ID yet. Devices of any other type
                                // get Add called on every pass, so a repeat key may throw from
                                // Add.
                                if (objRegion.Cells.Where(p => p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == (uint)DeviceType.Keyboard).Count() == 0)
                                    objRegion.Cells.Add(objDevice, new List<DeviceCell>());
                                foreach (var objLED in ledIndices)
                                {
                                    objRegion.AddCell(objDevice, objLED.Row, objLED.Column);
                                }
                            }

                        }
                        listRegions.Add(objRegion);
                    }


                }
            }

            return listRegions;
        }
        /// <summary>
        /// Creates the deep copy of current properties and returns the same.
        /// </summary>
        /// <returns></returns>
        public AudioMeterEffectProperties DeepCopy()
        {

            // The gradient is cloned so that edits to the copy leave this brush unchanged. The
            // duration is copied through UtilityFunctions.DeepCopy.
            var objProp = new AudioMeterEffectProperties
            {
                ColorGradient = ColorGradient == null ? null : ColorGradient.Clone(),
                EffectDurationValue = UtilityFunctions.DeepCopy(EffectDurationValue)
            };

            return objProp;
        }
        /// <summary>
        /// maps the current property with the layout property used in on refresh
        /// </summary>
        /// <param name="objProperty"></param>
        public void MappingOnRefresh(AudioMeterEffectProperties_Serializable objProperty)
        {
            // On refresh the gradient is rebuilt from the stored pattern, unlike Mapping, which
            // sets only the duration.
            ColorGradient = UtilityFunctions.ToGradient(objProperty.Pattern);
            EffectDurationValue = objProperty.EffectDurationValue;

        }
        /// <summary>
        /// maps the current property with the layout property used in on refresh.
        /// this functioin is used only once during intialization i.e in the constructor.
        /// </summary>
        /// <param name="objProperty"></param>
        public void Mapping(AudioMeterEffectProperties_Serializable objProperty)
        {
            EffectDurationValue = objProperty.EffectDurationValue;

        }
        /// <summary>
        /// Reads default values from xml.
        /// </summary>
        private void ReadDefaults()
        {
            // This instance is replaced by the deserialized result. If deserialization throws,
            // defaults stays as an empty object that is not null, so later constructors will not
            // try to read the file again.
            defaults = new AudioMeterEffectProperties_Serializable();


            var objDocument = new XmlSerializer(typeof(AudioMeterEffectProperties_Serializable));
            // Expects Chroma_AudioMeter_Default.xml under the UI settings path. If the file is
            // missing or invalid, StreamReader or Deserialize throws, and the exception passes out
            // of the constructor.
            using (var objFileStream = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_AudioMeter_Default.xml"))
            {
                defaults = (AudioMeterEffectProperties_Serializable)objDocument.Deserialize(objFileStream);
            }

        }
        /// <summary>
        /// Called when some property is changed in layout properties
        /// </summary>
        /// <param name="e"></param>
        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }
        /// <summary>
        /// Returns the default names of the effect.
        /// </summary>
        /// <returns></returns>
        public override List<string> GetDefaultNames()
        {
            // Lists one name per localization, and the same name may appear in more than one
            // entry. The order of the entries is kept as written.
            return new List<string>
            {
				@"Starlight",
				@"Sternenfunkeln",
				@"Luz estelar",
                                @"Starlight",
		@"スターライト",
	@"스타라이트",
	@"Brilho estelar",
	@"Свет звезд",
	@"星光效果",
	@"星光效果"
            };
        }
        #endregion
    }

    public class AudioMeterEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            //Check whether the compared objects reference the same data.
            if (ReferenceEquals(x, y)) return true;

            //Check whether any of the compared objects is null.
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;
            if (!(x.AssignedEffect is AudioMeterEffectProperties))
                return false;
            if (x.AssignedEffect.GetType() != typeof(AudioMeterEffectProperties) ||
                y.AssignedEffect.GetType() != typeof(AudioMeterEffectProperties))
                return false;

			// Two LEDs fall into one group only when both carry an AudioMeterEffectProperties
			// whose gradients match by UtilityFunctions.ComapreGradients and whose durations are
			// equal by ==. Equality here must agree with GetHashCode below, or Distinct will split
			// or merge groups wrongly.
			return UtilityFunctions.ComapreGradients(((AudioMeterEffectProperties)x.AssignedEffect).ColorGradient,((AudioMeterEffectProperties)y.AssignedEffect).ColorGradient) && ((AudioMeterEffectProperties)x.AssignedEffect).EffectDurationValue == ((AudioMeterEffectProperties)y.AssignedEffect).EffectDurationValue;

        }

        public int GetHashCode(DeviceLED objLED)
        {
            //Check whether the object is null
            if (ReferenceEquals(objLED, null)) return 0;

            // LEDs whose effect is of another type all hash to 0. Equals returns false for them,
            // so each one still stays separate in Distinct.
            if (objLED.AssignedEffect.GetType() != typeof(AudioMeterEffectProperties))
                return 0;
            if (!(objLED.AssignedEffect is AudioMeterEffectProperties))
                return 0;


            int hashGradient = ((AudioMeterEffectProperties) objLED.AssignedEffect).ColorGradient == null ? 0 : UtilityFunctions.getGradientHashCode(((AudioMeterEffectProperties)objLED.AssignedEffect).ColorGradient);
            int hashDuration = ((AudioMeterEffectProperties)objLED.AssignedEffect).EffectDurationValue.GetHashCode();

            // Combines the gradient hash and the duration hash, so two effects that Equals treats
            // as the same must give the same getGradientHashCode result. A null gradient hashes to
            // 0 on its own side.
            return hashGradient ^ hashDuration;
        }

    }
    #region Derived from Effect Properties  Serializable class

    /// <summary>
    /// Class holds the properties of the  selected effect.
    /// </summary>
[Serializable]
    public class AudioMeterEffectProperties_Serializable 
    {
        #region Constructor
        public AudioMeterEffectProperties_Serializable()
        {
            // Pattern starts as an empty item, so it is never null on a freshly built instance.
            Pattern = new RzPatternItem();


          
        }

        #endregion

        #region Properties
   
     /// <summary>
        /// Gets or sets the gradient.
     /// </summary>
        public RzPatternItem Pattern
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the effect duration value..
        /// </summary>
        public EffectDuration EffectDurationValue
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

     
        /// <summary>
        /// maps the current property with the  layout property.
        /// </summary>
        /// <param name="objProperty"></param>

        public void Mapping(AudioMeterEffectProperties objProperty)
        {
         
            List<RzColor> colors = new List<RzColor>();
            List<uint> offsets = new List<uint>();

            // The colours and offsets are stored in Pattern, with the offsets (0 to 100) as stops
            // from 0 to 1, and the duration is copied onto this object.
            UtilityFunctions.GetColorsandOffsetsFromGradient(ref colors, ref offsets, objProperty.ColorGradient);
            Pattern = new RzPatternItem();
            for (int i = 0; i < colors.Count; i++)
            {
                Pattern.Stops.Add(new RzPatternStop() { Color = colors[i], Stop = offsets[i] / 100.0 });
            }
            EffectDurationValue = objProperty.EffectDurationValue;
           
            
        }
        #endregion
    }
    #endregion

}
