/*
 * Holds the settings of a ripple lighting effect: a colour gradient, speed, width, pause, playback
 * start and end, and a cycle count. It also turns the LEDs that carry these settings into effect
 * regions. New instances take their values from a static default set, which is deserialised once
 * from an XML file in the UI settings folder. Each property setter raises OnPropertyChanged with
 * the old and new values, but only when the value actually changes. GetDistinctEffects and
 * GetRegions group LEDs by equal settings through RippleEffectPropertiesComparer, and GetRegions
 * then uses Compare to gather each device's matching LEDs into region cells.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Ixtelin.Welbevia.EffectPropertiesBase;

namespace Ixtelin.Synpase3.RippleEffectProperties
{
    /// <summary>
    /// Class that contains ripple effect properties and methods to get Distinct Effects and Effect Regions from current set of properties
    /// Method Save() - saves the state of the properties
    /// </summary>
    public class RippleEffectProperties : EffectPropertiesBase
    {
        #region Data Member

        /// <summary>
        /// Backing fields for the public properties; colorGradient stays null until something
        /// assigns it, because Mapping never sets it.
        /// </summary>
        private LinearGradientBrush colorGradient; //Pattern
        private Int32 speed;
        private UInt32 width;
        private UInt32 pause;
        private EffectPlaybackStart objPlayBackStart;
        private EffectPlaybackEnd objPlayBackEnd;
        private UInt32 cycle;
        /// <summary>
        /// Shared by every instance and filled on the first construction; later instances reuse it
        /// without reading the file again.
        /// </summary>
        static RippleEffectProperties_Serializable defaults;
        #endregion Data Member

        #region constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public RippleEffectProperties()
            : base()
        {
            // Only the first construction reads the file. If ReadDefaults throws, defaults already
            // holds a freshly constructed serialisable object, so later constructions copy its
            // built-in values (Auto start, OneCycle end, Cycle 1, zero speed, width and pause)
            // without retrying.
            if (defaults == null)
            {
                ReadDefaults();
            }
            // Going through the setters, this raises change notifications for any default that
            // differs from the zeroed fields; the gradient is left null.
            Mapping(defaults);
        }
        #endregion constructor

        #region Public Methods

        #region Properties

        public UInt32 Cycle
        {
            get { return cycle; }
            // Every setter below follows this pattern: an equal value does nothing, otherwise the
            // field changes first and the event then gets old and new values, e.g. Cycle 1 to 3
            // reports 1 and 3.
            set
            {
                if (cycle != value)
                {
                    var old = cycle;
                    cycle = value;
                    OnPropertyChanged("Cycle", old, value);
                }
            }
        }

        public LinearGradientBrush ColorGradient
        {
            get { return colorGradient; }
            set
            {
                // This is a reference comparison, so a different brush instance with identical
                // stops still counts as a change.
                if (colorGradient != value)
                {
                    var old = colorGradient;
                    colorGradient = value;
                    OnPropertyChanged("ColorGradient", old, value);
                }

            }
        }

        public UInt32 Pause
        {
            get { return pause; }
            set
            {
                if (pause != value)
                {
                    var old = pause;
                    pause = value;
                    OnPropertyChanged("Pause", old, value);
                }
            }
        }

        public Int32 Speed
        {
            get { return speed; }
            set
            {
                if (speed != value)
                {
                    var old = speed;
                    speed = value;
                    OnPropertyChanged("Speed", old, value);
                }
            }
        }

        public UInt32 Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    var old = width;
                    width = value;
                    OnPropertyChanged("Width", old, value);
                }
            }
        }

        public EffectPlaybackStart PlayBackStart
        {
            get { return objPlayBackStart; }
            set
            {
                if (objPlayBackStart != value)
                {
                    var old = objPlayBackStart;
                    objPlayBackStart = value;
                    // Raised as "PropPlayBackStart" rather than the property name; PlayBackEnd
                    // likewise uses "PropPlayBackEnd", so name-matching handlers must use these
                    // strings.
                    OnPropertyChanged("PropPlayBackStart", old, value);
                }
            }
        }

        public EffectPlaybackEnd PlayBackEnd
        {
            get { return objPlayBackEnd; }
            set
            {
                if (objPlayBackEnd != value)
                {
                    var old = objPlayBackEnd;
                    objPlayBackEnd = value;
                    OnPropertyChanged("PropPlayBackEnd", old, value);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Method overides Save() to save the propoertes
        /// </summary>
        public override void Save()
        {
            base.Save();
        }

        /// <summary>
        ///  Method overides Clear to clear propoertes.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Method overides Compare to compare one object to RippleEffectProperties object.
        /// </summary>
        /// <param name="obj"></param>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            bool result = false;
            bool gradientsEqual = false;

            // Returns false for null and for a string; any other argument is cast to
            // RippleEffectProperties before its values are read.
            if (obj == null)
                return result;

            if (obj != null && obj.GetType() == typeof(System.String))
                return result;

            // Only with compareNullGradients set do two null gradients count as equal here;
            // otherwise, including the default false used by GetRegions, both gradients go to
            // ComapreGradients.
            if ((compareNullGradients == true) && (((RippleEffectProperties)obj).ColorGradient == null) && (ColorGradient == null))
            {
                gradientsEqual = true;
            }
            else
            {
                gradientsEqual = UtilityFunctions.ComapreGradients(ColorGradient, ((RippleEffectProperties)obj).ColorGradient);
            }

            // All seven settings must match; a single difference, such as Speed 5 against 6, makes
            // the result false.
            if (gradientsEqual &&
                Pause == ((RippleEffectProperties)obj).Pause &&
                Speed == ((RippleEffectProperties)obj).Speed &&
                Width == ((RippleEffectProperties)obj).Width &&
                PlayBackStart == ((RippleEffectProperties)obj).PlayBackStart &&
                PlayBackEnd == ((RippleEffectProperties)obj).PlayBackEnd &&
                Cycle == ((RippleEffectProperties)obj).Cycle)
                result = true;

            return result;
        }

        /// <summary>
        /// Method to gets distinct properties from the current set of properties in a device.
        /// </summary>
        /// <param name="listLEDs"></param>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // LINQ Distinct keeps the first LED of each group the comparer treats as equal, in
            // input order, giving one representative LED per distinct setting.
            return listLEDs.Distinct(new RippleEffectPropertiesComparer()).ToList();
        }

        /// <summary>
        /// Method get the Effect Regions from current set of propoertes
        /// </summary>
        /// <param name="objDeviceList"></param>
        /// <returns></returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {

            // Builds one region per distinct ripple setting across all devices, holding that
            // setting's values and the cells of every device whose LEDs carry an equal setting;
            // with no LEDs at all the list stays empty.
            List<EffectRegion> newRegions = new List<EffectRegion>();

            List<DeviceLED> allLEDs = new List<DeviceLED>();

            foreach (var objDevice in objDeviceList)
            {
                allLEDs.AddRange(objDevice.LEDs);
            }

            if (allLEDs.Count > 0)
            {

                // get list of distinct contents and their LEDs.
                foreach (var objDistinctEffect in allLEDs.Distinct(new RippleEffectPropertiesComparer()).ToList())
                {
                    EffectRegion region = new EffectRegion();

                    // convert gradient and its offsts.
                    List<RzColor> gradientColors = new List<RzColor>();
                    List<UInt32> gradientOffsets = new List<UInt32>();
                    // The comparer keeps each non-ripple LED as its own entry, and each of those
                    // is skipped here without producing a region.
                    if (objDistinctEffect.AssignedEffect is RippleEffectProperties)
                    {
                        UtilityFunctions.GetColorsandOffsetsFromGradient(ref gradientColors, ref gradientOffsets, (objDistinctEffect.AssignedEffect as RippleEffectProperties).ColorGradient);
                        region.Colors = gradientColors;
                        region.Stops = gradientOffsets;

                        // Set speed, width and pause.
                        region.Speed = (objDistinctEffect.AssignedEffect as RippleEffectProperties).Speed;
                        region.Width = (objDistinctEffect.AssignedEffect as RippleEffectProperties).Width;
                        region.Pause = (objDistinctEffect.AssignedEffect as RippleEffectProperties).Pause;
                        // Set start, end and cycle.
                        region.Start = UtilityFunctions.AssignPlaybackStartValuetoBackend((objDistinctEffect.AssignedEffect as RippleEffectProperties).PlayBackStart);
                        region.End = UtilityFunctions.AssignPlaybackEndValuetoBackend((objDistinctEffect.AssignedEffect as RippleEffectProperties).PlayBackEnd);
                        // When the backend end value is "never" in lower case, Cycle becomes
                        // UInt32.MaxValue (4294967295); otherwise the stored Cycle, e.g. 3, is
                        // used as is.
                        region.Cycle = region.End.ToLower() == "never" ? UInt32.MaxValue : (objDistinctEffect.AssignedEffect as RippleEffectProperties).Cycle;

                        foreach (var objSingleDevice in objDeviceList)
                        {

                            //Get basic informations from Synapse Settings
                            Device Obj = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault<Device>();

                            //Create another device object and assign values from above searched synpase.
                            Device objDevice = new Device();
                            // If the product ID is not among the plugged devices, objDevice keeps
                            // its default field values, including RegionId, and is still used as
                            // the cell key below.
                            if (Obj != null)
                            {
                                objDevice.Product_ID = Obj.Product_ID;
                                objDevice.Edition_ID = Obj.Edition_ID;
                                objDevice.Type = Obj.Type;
                                objDevice.Name = Obj.Name;
                                objDevice.Handle = Obj.Handle;
                                objDevice.Serial_Number = Obj.Serial_Number;
                                objDevice.Vendor_ID = Obj.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }
                            // get LEDs from current device which has similar contents.
                            var singleDeviceLEDs = objSingleDevice.LEDs.FindAll(p => p.AssignedEffect.GetType() == typeof(RippleEffectProperties) && (p.AssignedEffect as RippleEffectProperties).Compare(objDistinctEffect.AssignedEffect)).ToList<DeviceLED>();


                            // A device adds nothing unless some LED carries a setting
                            // Compare-equal to the representative; Compare runs with its default
                            // flag here.
                            if (singleDeviceLEDs.Count() > 0)
                            {
                                // A new cell list is added only when no existing key has the same
                                // Product_ID and a Type of 7u; each matching LED is then added
                                // through AddCell at its row and column.
                                if (region.Cells.Where(p => (p.Key.Product_ID == objDevice.Product_ID) && (p.Key.Type == 7u)).Count() == 0)
                                {
                                    region.Cells.Add(objDevice, new List<DeviceCell>());
                                }
                                // mark in rubix of the device regions, row, column 
                                foreach (var single in singleDeviceLEDs)
                                {
                                    // Updated to use extension methods from the efect properties extension library.
                                    region.AddCell(objDevice, single.Row, single.Column);
                                }
                            }
                        }
                        // Added once per ripple representative, even when no device contributed a
                        // cell.
                        newRegions.Add(region);
                    }

                }
            }
            return newRegions;
        }

        /// <summary>
        /// Method create a deep copy of the class.
        /// </summary>
        public RippleEffectProperties DeepCopy()
        {
            // The constructor runs first and applies the shared defaults, then the initializer
            // overwrites every property; the brush is copied through Clone, and a null gradient
            // stays null.
            return new RippleEffectProperties()
            {
                ColorGradient = ColorGradient?.Clone(),
                Pause = this.Pause,
                Speed = this.Speed,
                Width = this.Width,
                PlayBackStart = this.PlayBackStart,
                PlayBackEnd = this.objPlayBackEnd,
                Cycle = this.Cycle
            };
        }

        #endregion Methods

        #region Mapping Methods

        /// <summary>
        /// Mapping of properties from Serializable properties to main class 
        /// </summary>
        public void MappingOnRefresh(RippleEffectProperties_Serializable objProperty)
        {
            // Unlike Mapping, this also rebuilds ColorGradient from the stored pattern, so it
            // restores the full saved state.
            this.ColorGradient = UtilityFunctions.ToGradient(objProperty.Pattern);
            this.Speed = objProperty.Speed;
            this.Width = objProperty.Width;
            this.Pause = objProperty.Pause;
            this.PlayBackStart = objProperty.PlayBackStart;
            this.PlayBackEnd = objProperty.PlayBackEnd;
            this.Cycle = objProperty.Cycle;
        }

        /// <summary>
        /// Mapping internal properties
        /// </summary>
        public void Mapping(RippleEffectProperties_Serializable objProperty)
        {
            // Leaves ColorGradient untouched, which is why a freshly constructed instance has a
            // null gradient.
            this.Speed = objProperty.Speed;
            this.Width = objProperty.Width;
            this.Pause = objProperty.Pause;
            this.PlayBackStart = objProperty.PlayBackStart;
            this.PlayBackEnd = objProperty.PlayBackEnd;
            this.Cycle = objProperty.Cycle;
        }
        private void ReadDefaults()
        {
            // Assigned before the read, so defaults is non-null even if opening or deserialising
            // the file throws.
            defaults = new RippleEffectProperties_Serializable();
            var serializer = new XmlSerializer(typeof(RippleEffectProperties_Serializable));
            // A missing file makes StreamReader throw, and the exception leaves the constructor
            // that called this.
            using (StreamReader reader = new StreamReader(UtilityFunctions.GetUISettingsPath() + @"\Chroma_Ripple_Default.xml"))
            {
                defaults = (RippleEffectProperties_Serializable)serializer.Deserialize(reader);
            }
        }

        // used by the undo redo feature to set properties
        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }

        public override List<string> GetDefaultNames()
        {
            // Returns a fresh list on each call, holding the effect's display name in several
            // languages, some of them abbreviated.
            return new List<string>() {    "Ripple",
                                           "Kräuseln",
                                           "Ondulac." ,
                                           "Ondulat." ,
                                           "リップル" ,
                                           "리플",
                                           "Propagaç.",
                                           "Рябь",
                                           "涟漪效果",
                                           "波紋效果",
                                    };
        }
        #endregion Mapping Methods

        #endregion
    }
}
