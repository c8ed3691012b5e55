using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Xml.Serialization;
using Contract.LightingEffectsLib;
using Contract.Common;

namespace Ixtelin.Synpase3.WaveEffectProperties
{
    /// <summary>
    /// All the properties of an effect to determine its final look.
    /// </summary>
    public class WaveEffectProperties : Welbevia.EffectPropertiesBase.EffectPropertiesBase
    {
        private System.Windows.Media.LinearGradientBrush colorGradient;
        private int speed;
        private uint width;
        private uint pause;
        private uint angle;
        private bool split;
        private EffectPlaybackStart objPlayBackStart;
        private EffectPlaybackEnd objPlayBackEnd;
        private uint cycle;

        /// <summary>
        /// Shared by every instance and loaded at most once per process, so later edits to the
        /// settings file are not picked up until restart.
        /// </summary>
        private static WaveEffectPoperties_Serializable defaults;

        public WaveEffectProperties()
        {
            // Only the first construction reads the file. Every later instance maps from the
            // cached copy.
            if (defaults == null)
            {
                ReadDefaults();
            }
            // This goes through the property setters, so change notifications are raised while the
            // object is still being constructed.
            Mapping(defaults);
        }

        /// <summary>
        /// Gets/Sets Cycle property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public uint Cycle
        {
            get
            {
                return cycle;
            }
            set
            {
                if(cycle != value)
                {
                    uint oldValue = cycle;
                    cycle = value;
                    // This propertychanged should enable us to have undo/redo functionality for effect properties
                    OnPropertyChanged<uint>("Cycle", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Split property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public bool Split
        {
            get
            {
                return split;
            }
            set
            {
                if (split != value)
                {
                    bool oldValue = split;
                    split = value;
                    //This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged<bool>("Split", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets colorgradient property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public LinearGradientBrush ColorGradient
        {
            get
            {
                return colorGradient;
            }
            set
            {
                if(colorGradient != value)
                {
                    LinearGradientBrush oldValue = colorGradient;
                    colorGradient = value;
					//This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged("ColorGradient", oldValue, value); 
                }
            }
        }
        /// <summary>
        /// Gets/Sets Pause property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public uint Pause
        {
            get
            {
                return pause;
            }
            set
            {

                if (pause != value)
                {
                    uint oldValue = pause;
                    pause = value;
					// This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged<uint>("Pause", oldValue, value);
                }
            }

        }


        /// <summary>
        /// Gets/Sets Speed property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public int Speed
        {
            get
            {
                return speed;
            }
            set
            {
                if (speed != value)
                {
                    int oldValue = speed;
                    speed = value;
					// This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged<int>("Speed", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Width property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public uint Width
        {
            get
            {
                return width;
            }
            set
            {

                if (width != value)
                {
                    uint oldValue = width;
                    width = value;
					// This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged<uint>("Width", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets Angle property of a Wave effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a property's value is changed.
        /// </summary>
        public uint Angle
        {
            get
            {
                return angle;
            }
            set
            {

                if (angle != value)
                {
                    uint oldValue = angle;
                    angle = value;
                    // This property changed should enable us to have undo/redo functionality for the effect properties.
                    OnPropertyChanged<uint>("Angle", oldValue, value);
                }
            }

        }

        /// <summary>
        /// Gets/Sets PlayBackMode(Input Trigger) property for the Wave Effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a stack's property value is changed.
        /// </summary>
        public EffectPlaybackStart PlayBackStart
        {
            get
            {
                return objPlayBackStart;
            }
            set
            {
                if (objPlayBackStart != value)
                {
                    EffectPlaybackStart oldVal = objPlayBackStart;
                    objPlayBackStart = value;
                    // The event name differs from the property name. Undo/redo listeners that
                    // match on the name must use "PropPlayBackStart".
                    OnPropertyChanged("PropPlayBackStart", oldVal, value);

                }
            }
        }

        /// <summary>
        /// Gets/Sets PlayBackEnd(End Trigger) property for the Wave Effect.
        /// Raises <see>UnityPropertyChanged</see> event whenever a stack's property value is changed.
        /// </summary>
        public EffectPlaybackEnd PlayBackEnd
        {
            get
            {
                return objPlayBackEnd;
            }
            set
            {
                if (objPlayBackEnd != value)
                {
                    EffectPlaybackEnd oldVal = objPlayBackEnd;
                    objPlayBackEnd = value;
                    // The event name is "PropPlayBackEnd", not the property name.
                    OnPropertyChanged("PropPlayBackEnd", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Method to map values to a Wave effect.Whenever client changes some property associated with a Wave effect,
        /// this method copies all the property values from the xml file to Wave effect being updated.
        /// </summary>
        /// <param name="objProperty"></param>
        public void MappingOnRefresh(WaveEffectPoperties_Serializable objProperty)
        {
            Mapping(objProperty);
            Cycle = objProperty.Cycle;
            // Mapping never sets the gradient, so it is built here from the serialized pattern. It
            // must come after Mapping, which assigns the remaining properties.
            ColorGradient = UtilityFunctions.ToGradient(objProperty.Pattern);
        }

        /// <summary>
        /// Method to map values to a Wave effect.
        /// This is used for copying values to a stack as well as for default effects.
        /// </summary>
        /// <param name="objProperty"></param>
        public void Mapping(WaveEffectPoperties_Serializable objProperty)
        {
            Speed = objProperty.Speed;
            Width = objProperty.Width;
            Pause = objProperty.Pause;

            var plugedDevices = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices;

            // The device checks run in order of precedence. A plugged device of type 7 forces
            // Split on and Angle to 90. Type 2 or 4 forces only Angle to 90 and leaves Split at
            // its current value rather than the one from objProperty. Only when neither is present
            // do Split and Angle come from objProperty.
            if (plugedDevices.Any(p => p.Type == 7u))
            {
                Split = true;
                Angle = 90;
            }
            else if (plugedDevices.Any(p => p.Type == 2u || p.Type == 4u))
            { 
                    Angle = 90;
            }
            else
            {
                Split = objProperty.Split;
                Angle = objProperty.Angle;
            }
            //If only one device is plugged, set wave effect to respective device instance defaults
            if (plugedDevices.Count == 1)
            {
                // This runs after the type checks, so a single device's own wave defaults win over
                // them. Each of Split and Angle is overridden only when the device instance has a
                // value for it.
                var deviceInstance = DeviceHelper.GetDeviceInstance(plugedDevices[0]);
                Split = deviceInstance.ChromaWaveSplit.HasValue == true ? deviceInstance.ChromaWaveSplit.Value : Split;
                Angle = deviceInstance.ChromaWaveAngle.HasValue == true ? deviceInstance.ChromaWaveAngle.Value : Angle;
            }

            
              PlayBackStart = objProperty.PlayBackStart;
              PlayBackEnd = objProperty.PlayBackEnd;

                  // Assigned to the field, not the property, so no change notification is raised.
                  // The cycle count is reset to 1 whatever objProperty.Cycle holds.
                  cycle = 1;

        }

        /// <summary>
        /// Method to read the default values of a wave effect from the settings xml file.
        /// </summary>
        private void ReadDefaults()
        {
            // defaults is assigned before deserializing. If the file is missing or malformed, the
            // exception leaves from the constructor, and later constructions skip the read and use
            // the plain constructor defaults of the serializable class.
            defaults = new WaveEffectPoperties_Serializable();
            XmlSerializer deserializer = new XmlSerializer(typeof(WaveEffectPoperties_Serializable));
            // The path is joined with a backslash onto the UI settings folder.
            StreamReader objReader = new StreamReader(UtilityFunctions.GetUISettingsPath() + "\\" + "Chroma_Wave_Default.xml");      
            defaults = (WaveEffectPoperties_Serializable)deserializer.Deserialize(objReader);
        }

        public override void Save()
        {
            base.Save();
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            bool isComaredEqual = false;
            bool equals = false;
            // Null and string arguments compare unequal. Any other object is cast to
            // WaveEffectProperties, so callers must pass a wave effect.
            if(obj==null)
            {
                return isComaredEqual;
            }
            else if (obj != null)
            {
                if(obj.GetType()== typeof(string))
                {
                    return isComaredEqual;
                }
            }
            // With compareNullGradients set, two null gradients count as equal. Otherwise the
            // gradient comparison is left entirely to UtilityFunctions.
            if (compareNullGradients &&((WaveEffectProperties)(obj)).colorGradient==null && this.colorGradient==null)
            {
                equals = true;
            }
            else
            {
                equals = UtilityFunctions.ComapreGradients(colorGradient, ((WaveEffectProperties)obj).ColorGradient);
            }
            // Every property except the gradient must match exactly, including Cycle.
            if(equals &&
                Pause== ((WaveEffectProperties)obj).Pause &&
                Speed== ((WaveEffectProperties)obj).Speed &&
                Width== ((WaveEffectProperties)obj).Width&&
                PlayBackStart == ((WaveEffectProperties)obj).PlayBackStart &&
                PlayBackEnd == ((WaveEffectProperties)obj).PlayBackEnd &&
                Angle == ((WaveEffectProperties)obj).Angle &&
                Split == ((WaveEffectProperties)obj).Split &&
                (Cycle == ((WaveEffectProperties)obj).Cycle))
            {
                isComaredEqual = true;
            }
            return isComaredEqual;
        }

        /// <summary>
        /// Collapses LEDs that carry identical wave settings into one representative each, using
        /// WaveEffectPropertiesComparer.
        /// </summary>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            return listLEDs.Distinct(new WaveEffectPropertiesComparer()).ToList();
        }

        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            List<EffectRegion> returnRegions = new List<EffectRegion>();
            List<DeviceLED> objAllLEDs = new List<DeviceLED>();
            foreach (DeviceInfo device in objDeviceList)
            {
                objAllLEDs.AddRange(device.LEDs);
            }
            if(objAllLEDs.Count > 0)
            {
                // The comparer rejects any LED whose effect is not a wave, so each such LED stays
                // as its own entry. The type check below then skips it, and it produces no region.
                List<DeviceLED> objDistinctEffects = objAllLEDs.Distinct(new WaveEffectPropertiesComparer()).ToList();

                // One EffectRegion is built per distinct set of wave settings, spanning all
                // devices whose LEDs carry those settings.
                foreach (DeviceLED objDistinctEffect in objDistinctEffects)
                {

                    EffectRegion newRegion = new EffectRegion();
                    List<RzColor> colors = new List<RzColor>();
                    List<uint> stops = new List<uint>();
                        
                    if (objDistinctEffect.AssignedEffect is WaveEffectProperties)
                    {
                        UtilityFunctions.GetColorsandOffsetsFromGradient(ref colors, ref stops, ((WaveEffectProperties)objDistinctEffect.AssignedEffect).ColorGradient);

                        newRegion.Colors = colors;
                        newRegion.Stops = stops;
                        newRegion.Speed = ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Speed;
                        newRegion.Width = ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Width;
                        newRegion.Pause = ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Pause;
                        newRegion.Start = UtilityFunctions.AssignPlaybackStartValuetoBackend(((WaveEffectProperties)objDistinctEffect.AssignedEffect).PlayBackStart);
                        newRegion.End = UtilityFunctions.AssignPlaybackEndValuetoBackend(((WaveEffectProperties)objDistinctEffect.AssignedEffect).PlayBackEnd);
                        // When the end trigger maps to "never" (matched case-insensitively),
                        // UInt32.MaxValue is sent as the cycle count in place of the effect's own
                        // Cycle.
                        newRegion.Cycle = (newRegion.End.ToLower() == "never") ? UInt32.MaxValue : ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Cycle;
                        newRegion.Split = ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Split;
                        newRegion.Angle = ((WaveEffectProperties)objDistinctEffect.AssignedEffect).Angle;
                       

                        foreach (DeviceInfo objSingleDevice in objDeviceList)
                        {
                            // Plugged devices are matched on Product_ID alone, and the first match
                            // is taken.
                            Device currentDevice = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            // If no plugged device matches, this default-constructed Device is
                            // still used as the key for any matching cells.
                            Device device = new Device();
                            if (null != currentDevice)
                            {
                                device.Product_ID = currentDevice.Product_ID;
                                device.Edition_ID = currentDevice.Edition_ID;
                                device.Type = currentDevice.Type;
                                device.Name = currentDevice.Name;
                                device.Serial_Number = currentDevice.Serial_Number;
                                device.Handle = currentDevice.Handle;
                                device.Vendor_ID = currentDevice.Vendor_ID;
                                // RegionId comes from the device list passed in, not from the
                                // plugged device.
                                device.RegionId = objSingleDevice.RegionId;
                            }
                                
                            // Compare is called without compareNullGradients, so null gradients
                            // are left to UtilityFunctions.ComapreGradients.
                            List<DeviceLED> deviceMatchLEDs = objSingleDevice.LEDs.FindAll(p => p.AssignedEffect.GetType() == typeof(WaveEffectProperties) &&((WaveEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect)==true).ToList();
                            if(deviceMatchLEDs.Count() > 0)
                            {
                                // The empty cell list is added only when no key with this
                                // Product_ID and type 7 is already present. AddCell is expected to
                                // handle the key otherwise.
                                if(newRegion.Cells.Where(p=> p.Key.Product_ID == device.Product_ID && p.Key.Type == 7u).Count() == 0)
                                    newRegion.Cells.Add(device, new List<DeviceCell>());
                                foreach (DeviceLED objLED in deviceMatchLEDs)
                                {
                                    newRegion.AddCell(device, objLED.Row, objLED.Column);
                                }
                                
                            }
                        }
                        // A region is added even if no device contributed cells to it.
                        returnRegions.Add(newRegion);
                    }
                }
            }
            
            return returnRegions;
        }

        /// <summary>
        /// Method to make a deep copy of Wave Effect Properties.
        /// This method is used for copying a wave effect to a stack so that they can be managed independent of each other.
        /// The copy is deep enough so that now reference variable is copied, only values are copied.
        /// </summary>
        /// <returns></returns>
        public WaveEffectProperties DeepCopy()
        {
            // The new instance first maps the static defaults and the plugged-device adjustments,
            // and then every value is overwritten from this object. ColorGradient is the exception
            // when it is null: Mapping leaves it unset, so the copy's gradient stays null.
            WaveEffectProperties objCopy = new WaveEffectProperties();
            if (ColorGradient != null)
                objCopy.ColorGradient = ColorGradient.Clone();
            objCopy.Pause = Pause;
            objCopy.Speed = Speed;
            objCopy.Width = Width;
            objCopy.PlayBackStart = PlayBackStart;
            objCopy.PlayBackEnd = objPlayBackEnd;
            objCopy.Angle = Angle;
            objCopy.Split = split;
            // Set through the property, because the constructor forced cycle to 1 and the copy
            // must keep this effect's value.
            objCopy.Cycle = Cycle;

            return objCopy;
        }

        /// <summary>
        /// Event thrown from Undo Redo module
        /// </summary>
        /// <param name="e"></param>
        public override void OnUndoRedoPropertiesChanged(Welbevia.EffectPropertiesBase.EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }
        public override List<string> GetDefaultNames()
        {
            // These are the localized names treated as default effect names. "Onda" appears twice,
            // which does not matter for lookups.
            return new List<string> { "Wave", "Welle", "Onda", "Vague", "ウェーブ", "웨이브", "Onda", "Волна", "波浪效果", "波浪" };
        }
    }

    public class WaveEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {

        /// <summary>
        /// Method to override Equality comparer for Wave effect. This method compares two wave effect and return true if all properties
        /// are equal or false if any property if unequal.
        ///
        /// This method is used to group LEDS with same effect properties together.
        /// </summary>
        /// <param name="x">First WaveEffect object</param>
        /// <param name="y">Second WaveEffect object</param>
        /// <returns></returns>
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            //Check whether the compared objects reference the same data. 
            if (System.Object.ReferenceEquals(x, y))
                return true;

            //Check whether any of the compared objects is null. 
            if ((x == null) || (y == null))
                return false;

            //Check whether is the same type. 
            if(!(x.AssignedEffect is WaveEffectProperties) || !(y.AssignedEffect is WaveEffectProperties))
                return false;

            // Both effects are type-checked above, so the casts below are safe.
            // The field list must stay in step with GetHashCode, or LEDs that compare equal could
            // hash differently and Distinct would fail to merge them.
            return UtilityFunctions.ComapreGradients(((WaveEffectProperties)x.AssignedEffect).ColorGradient, ((WaveEffectProperties)y.AssignedEffect).ColorGradient) &&
                ((WaveEffectProperties)x.AssignedEffect).PlayBackStart == ((WaveEffectProperties)y.AssignedEffect).PlayBackStart &&
                ((WaveEffectProperties)x.AssignedEffect).PlayBackEnd == ((WaveEffectProperties)y.AssignedEffect).PlayBackEnd &&
                ((WaveEffectProperties)x.AssignedEffect).Pause == ((WaveEffectProperties)y.AssignedEffect).Pause &&
                ((WaveEffectProperties)x.AssignedEffect).Width == ((WaveEffectProperties)y.AssignedEffect).Width &&
                ((WaveEffectProperties)x.AssignedEffect).Speed == ((WaveEffectProperties)y.AssignedEffect).Speed &&
                ((WaveEffectProperties)x.AssignedEffect).Angle == ((WaveEffectProperties)y.AssignedEffect).Angle &&
                ((WaveEffectProperties)x.AssignedEffect).Cycle == ((WaveEffectProperties)y.AssignedEffect).Cycle &&
                ((WaveEffectProperties)x.AssignedEffect).Split == ((WaveEffectProperties)y.AssignedEffect).Split;
                     
        }

        /// <summary>
        /// Method to override GetHashCode method to get the hashcode of any DeviceLED object
        /// This is combination of hashcode of each property of the DeviceLED object.
        /// If any property is different for two DeviceLED objects then these objects will have different has code
        /// This method is used for grouping objects having same effect properties.
        /// </summary>
        /// <param name="objLED"></param>
        /// <returns></returns>
        public int GetHashCode(DeviceLED objLED)
        {
            //Check whether the object is null 
            if (Object.ReferenceEquals(objLED, null))
                return 0;
            // Every non-wave LED hashes to 0. That only puts them in the same bucket; Equals still
            // keeps them apart.
            if (!(objLED.AssignedEffect is WaveEffectProperties))
                return 0;
            
            // A null gradient contributes 0 to the combined hash.
            int gradient = ((WaveEffectProperties)objLED.AssignedEffect).ColorGradient == null ? 0 : UtilityFunctions.getGradientHashCode(((WaveEffectProperties)objLED.AssignedEffect).ColorGradient);
            int playbackStart = ((WaveEffectProperties)objLED.AssignedEffect).PlayBackStart.GetHashCode();
            int playbackEnd = ((WaveEffectProperties)objLED.AssignedEffect).PlayBackEnd.GetHashCode();
            int width = ((WaveEffectProperties)objLED.AssignedEffect).Width.GetHashCode();
            int pause = ((WaveEffectProperties)objLED.AssignedEffect).Pause.GetHashCode();
            int speed = ((WaveEffectProperties)objLED.AssignedEffect).Speed.GetHashCode();
            int split = ((WaveEffectProperties)objLED.AssignedEffect).Split.GetHashCode();
            int angle = ((WaveEffectProperties)objLED.AssignedEffect).Angle.GetHashCode();
            // The XOR combination lets some different settings share a hash. For example, Width 5
            // with Pause 3 and Width 3 with Pause 5 give the same value. Equals still tells them
            // apart, so this costs only lookup time.
            int cycle = ((WaveEffectProperties)objLED.AssignedEffect).Cycle.GetHashCode();

            //Get hash code for the product.
            return gradient ^ playbackStart ^ playbackEnd ^ width ^ pause ^ speed ^ split ^ angle ^ cycle;
        }
    }

    /// <summary>
    /// Class which holds all properties (including RzPattern item) which are required to represent a Wave effect.
    /// This was created to serialize all properties together into an xml file.
    /// 
    /// Having this class was the required because Wave Effect class has a lot of dependancy on classes in other assembly
    /// which makes it non serializable.
    /// To get around this problem a new class having just properties (including RzPatternItem) was created.
    /// </summary>
    [Serializable]
    public class WaveEffectPoperties_Serializable
    {
        //Composite color for Wave effect
        public RzPatternItem Pattern { get; set; }
        /// <summary>
        /// These properties map one to one to XML elements of the settings file. An element missing
        /// from the file keeps the value set in the constructor.
        /// </summary>
        public int Speed { get; set; }
        public uint Width { get; set; }
        public uint Pause { get; set; }
        public uint Angle { get; set; }
        public bool Split { get; set; }
        //Properties added for brand new input triggers
        public EffectPlaybackStart PlayBackStart { get; set; }
        public EffectPlaybackEnd PlayBackEnd { get; set; }


        public uint Cycle { get; set; }

        /// <summary>
        /// This constructor is to ensure default value of composite color will be zero
        /// </summary>
        public WaveEffectPoperties_Serializable()
        {
            // When the XML omits them, a file-loaded default starts with an empty pattern,
            // press-to-start, release-to-stop and one cycle.
            Pattern = new RzPatternItem();
            PlayBackStart = EffectPlaybackStart.OnKeyPress;
            PlayBackEnd = EffectPlaybackEnd.OnKeyPress;
            Cycle = 1;
        }

        /// <summary>
        /// Method to copy properties from a wave effect to a wave effect serializable object.
        /// This is not used now as we are saving RzPattern object instead of colors and stop values
        /// and it is being directly copied.
        /// This will be used later in case of a backward incompatibility.
        /// </summary>
        /// <param name="objProperty"></param>
        public void Mapping(WaveEffectProperties objProperty)
        {


            List<RzColor> listColors = new List<RzColor>();
            List<uint> listStops = new List<uint>();
            UtilityFunctions.GetColorsandOffsetsFromGradient(ref listColors, ref listStops, objProperty.ColorGradient);

            // Store them in Pattern, with the offsets (0 to 100) as stops from 0 to 1.
            Pattern = new RzPatternItem();
            for (int i = 0; i < listColors.Count; i++)
            {
                Pattern.Stops.Add(new RzPatternStop() { Color = listColors[i], Stop = listStops[i] / 100.0 });
            }

            Speed = objProperty.Speed;
            Width = objProperty.Width;
            Pause = objProperty.Pause;
            Angle = objProperty.Angle;
            Split = objProperty.Split;
            PlayBackStart = objProperty.PlayBackStart;
            PlayBackEnd = objProperty.PlayBackEnd;

            // Cycle is copied as is, whereas the reverse Mapping always resets it to 1.
            Cycle = objProperty.Cycle;

        }

    }
}
