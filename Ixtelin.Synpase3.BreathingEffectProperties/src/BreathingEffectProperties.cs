namespace Ixtelin.Synpase3.BreathingEffectProperties
{
    using System.Collections.Generic;

    using System.Linq;

    using System.Windows.Media;

    using Contract.Common;

    using Contract.LightingEffectsLib;

    using Ixtelin.Welbevia.EffectPropertiesBase;

    using Ixtelin.Welbevia.Common;

    /// <summary>
    /// Main class inheriting <see cref="EffectPropertiesBase"/> class to provide required properties and methods.
    /// </summary>
    public class BreathingEffectProperties : EffectPropertiesBase
    {
        #region DataMember
        /// <summary>
        /// Color class holding 1st color to be played.
        /// </summary>
        private Color color1;

        /// <summary>
        /// Color class holding 2nd color to be played.
        /// </summary>
        private Color color2;

        /// <summary>
        /// Bool flag to be set, if random colors need to be used.
        /// </summary>
        private bool isRandom;

        /// <summary>
        /// <see cref="EffectPlaybackStart"/> enum to be used as playback start property.
        /// </summary>
        private EffectPlaybackStart objPlayBackStart;

        /// <summary>
        /// <see cref="EffectPlaybackEnd"/> enum to be used as playback end property.
        /// </summary>
        private EffectPlaybackEnd objPlayBackEnd;

        /// <summary>
        /// Uint representing the cycle count for the effect to play.
        /// </summary>
        private uint cycle;

        /// <summary>
        /// <see cref="EffectDuration"/> enum to be used as Duration property.
        /// </summary>
        private EffectDuration objEffectDuration;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BreathingEffectProperties"/> class.
        /// </summary>
        public BreathingEffectProperties()
        {
            // A new effect starts when the application starts, never ends and uses medium speed.
            // Both colours stay at the default Color, whose alpha is 0, so until they are set
            // GetRegions sends them as blank.
            this.isRandom = false;
            this.objPlayBackStart = EffectPlaybackStart.Auto;
            this.objPlayBackEnd = EffectPlaybackEnd.Never;
            this.objEffectDuration = EffectDuration.Medium;
            // Cycle only counts while PlayBackEnd is not Never. In GetRegions a "never" end always
            // sends uint.MaxValue instead.
            this.cycle = 1;
        }

        #region Property
        /// <summary>
        /// Gets or sets cycle property for the uint <see cref="Cycle"/>.
        /// </summary>
        public uint Cycle
        {
            get
            {
                return this.cycle;
            }

            set
            {
                // Setting an equal value raises no change notification, so the undo/redo history
                // records only real changes.
                if (this.cycle != value)
                {
                    uint old = this.cycle;
                    this.cycle = value;
                    this.OnPropertyChanged("Cycle", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets 1st color property for the class <see cref="Color"/>.
        /// </summary>
        public Color Color1
        {
            get
            {
                return this.color1;
            }

            set
            {
                if (this.color1 != value)
                {
                    Color old = this.color1;
                    this.color1 = value;
                    this.OnPropertyChanged("Color1", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets 2nd color property for the class <see cref="Color"/>.
        /// </summary>
        public Color Color2
        {
            get
            {
                return this.color2;
            }

            set
            {
                if (this.color2 != value)
                {
                    Color old = this.color2;
                    this.color2 = value;
                    this.OnPropertyChanged("Color2", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets IsRandom property for the bool <see cref="IsRandom"/>.
        /// </summary>
        public bool IsRandom
        {
            get
            {
                return this.isRandom;
            }

            set
            {
                if (this.isRandom != value)
                {
                    bool old = this.isRandom;
                    this.isRandom = value;
                    this.OnPropertyChanged("IsRandom", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets property for the class <see cref="EffectPlaybackStart"/>.
        /// </summary>
        public EffectPlaybackStart PlayBackStart
        {
            get
            {
                return this.objPlayBackStart;
            }

            set
            {
                if (this.objPlayBackStart != value)
                {
                    EffectPlaybackStart old = this.objPlayBackStart;
                    this.objPlayBackStart = value;
                    // The notification name "PropPlayBackStart" is not the property name.
                    // Listeners and undo/redo handlers match on this string, so it must stay in
                    // step with them.
                    this.OnPropertyChanged("PropPlayBackStart", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets property for the class <see cref="EffectPlaybackEnd"/>.
        /// </summary>
        public EffectPlaybackEnd PlayBackEnd
        {
            get
            {
                return this.objPlayBackEnd;
            }

            set
            {
                if (this.objPlayBackEnd != value)
                {
                    EffectPlaybackEnd old = this.objPlayBackEnd;
                    this.objPlayBackEnd = value;
                    // The notification name "PropPlayBackEnd" is not the property name either.
                    // Keep it in step with the listeners that match on it.
                    this.OnPropertyChanged("PropPlayBackEnd", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets property<see cref="EffectDurationValue"/> for the property of type <see cref="EffectDuration"/>.
        /// </summary>
        public EffectDuration EffectDurationValue
        {
            get
            {
                return this.objEffectDuration;
            }

            set
            {
                if (this.objEffectDuration != value)
                {
                    EffectDuration old = this.objEffectDuration;
                    this.objEffectDuration = value;
                    // "EffectDurations" is the key raised for this property. Renaming it changes
                    // what listeners receive.
                    this.OnPropertyChanged("EffectDurations", old, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called to request the effect save its configuration to persistent storage.
        /// </summary>
        public override void Save()
        {
            base.Save();
        }

        /// <summary>
        /// Called to request the effect clear its configuration to persistent storage.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Compares the specified similar objects and returns bool
        /// </summary>
        /// <param name="obj">object: object to be compared</param>
        /// <param name="compareNullGradients">boolean: bool maintained for syncing the effect list</param>
        /// <returns>bool: comparison of two effects</returns>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            bool result = false;
            // A null argument never compares equal.
            if (null == obj)
            {
                return result;
            }

            // A string argument is rejected before the cast. Any other type that is not
            // BreathingEffectProperties fails the cast below with InvalidCastException.
            if (null != obj && obj.GetType() == typeof(string))
            {
                return result;
            }

            // All seven settings must match. This is the same set of fields that
            // BreathingEffectPropertiesComparer uses, so this method and the grouping in
            // GetRegions agree on which LEDs belong together.
            if (this.Color1 == ((BreathingEffectProperties)obj).Color1 && this.Color2 == ((BreathingEffectProperties)obj).Color2 && this.EffectDurationValue == ((BreathingEffectProperties)obj).EffectDurationValue && this.IsRandom == ((BreathingEffectProperties)obj).IsRandom && this.PlayBackStart == ((BreathingEffectProperties)obj).PlayBackStart && this.PlayBackEnd == ((BreathingEffectProperties)obj).PlayBackEnd && this.Cycle == ((BreathingEffectProperties)obj).Cycle)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Method to send Distinct effects as per the configured properties in
        /// the Grid.
        /// </summary>
        /// <param name="listLEDs">device LEDs that are subscribed to perform the effect</param>
        /// <returns>a list of distinct effects</returns>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // The result keeps one LED per distinct set of breathing settings, the first one seen.
            // LEDs whose effect is not breathing are all treated as unequal to each other, but
            // they still share hash 0.
            return listLEDs.Distinct(new BreathingEffectPropertiesComparer()).ToList();
        }


        /// <summary>
        /// Method to call in-order to get the effect as represented by the UI
        /// into the representation desired by the Backend.
        /// </summary>
        /// <param name="objDeviceList"> device list containing LEDs that are subscribed to perform the effect</param>
        /// <returns>a list of type EffectRegion</returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            List<EffectRegion> lstRegions = new List<EffectRegion>();
            List<DeviceLED> totalLeds = new List<DeviceLED>();
            foreach (DeviceInfo objSingleDevice in objDeviceList)
            {
                totalLeds.AddRange(objSingleDevice.LEDs);
            }

            // With no LEDs on any device, the method returns an empty list.
            if (totalLeds.Count > 0)
            {
                // Each distinct LED stands for one group of identical settings. Each group becomes
                // one EffectRegion spread over every device that has LEDs with those settings.
                List<DeviceLED> lstDistinctEffects = totalLeds.Distinct(new BreathingEffectPropertiesComparer()).ToList();

                foreach (var objDistinctEffect in lstDistinctEffects)
                {
                    EffectRegion r = new EffectRegion();
                    // Distinct LEDs carrying some other effect type produce no region.
                    if (objDistinctEffect.AssignedEffect is BreathingEffectProperties)
                    {
                        RzColor color1 = new RzColor();
                        // A fully transparent colour is sent as blank with alpha 0, and its RGB is
                        // not copied. For example, a colour of (0, 255, 0, 0) becomes a blank
                        // colour, not red.
                        if (((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color1.A == 0)
                        {
                            color1.Alpha = 0;
                            color1.IsBlank = true;
                        }
                        else
                        {
                            color1.Red = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color1.R;
                            color1.Green = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color1.G;
                            color1.Blue = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color1.B;
                            color1.Alpha = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color1.A;
                        }

                        RzColor color2 = new RzColor();
                        if (((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color2.A == 0)
                        {
                            color2.Alpha = 0;
                            color2.IsBlank = true;
                        }
                        else
                        {
                            color2.Red = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color2.R;
                            color2.Green = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color2.G;
                            color2.Blue = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color2.B;
                            color2.Alpha = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Color2.A;
                        }

                        // Colour order matters: Color1 first, then Color2.
                        r.Colors.Add(color1);
                        r.Colors.Add(color2);
                        r.Duration = UtilityFunctions.AssignEffectDurationtoBackend(((BreathingEffectProperties)objDistinctEffect.AssignedEffect).EffectDurationValue);
                        r.Start = UtilityFunctions.AssignPlaybackStartValuetoBackend(((BreathingEffectProperties)objDistinctEffect.AssignedEffect).PlayBackStart);
                        r.End = UtilityFunctions.AssignPlaybackEndValuetoBackend(((BreathingEffectProperties)objDistinctEffect.AssignedEffect).PlayBackEnd);
                        // The backend's end value is compared case-insensitively with "never". A
                        // never-ending effect gets uint.MaxValue cycles, so the stored Cycle is
                        // ignored in that case.
                        r.Cycle = r.End.ToLower() == "never" ? uint.MaxValue : ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).Cycle;
                        r.RandomColor = ((BreathingEffectProperties)objDistinctEffect.AssignedEffect).IsRandom;

                        foreach (DeviceInfo objSingleDevice in objDeviceList)
                        {
                            // Device identity comes from the plugged-device list matched by
                            // Product_ID. If the device is not plugged in, objDevice stays a fresh
                            // Device with default fields, and its cells are still added under it.
                            Device objTemp = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            Device objDevice = new Device();

                            if (objTemp != null)
                            {
                                objDevice.Product_ID = objTemp.Product_ID;
                                objDevice.Edition_ID = objTemp.Edition_ID;
                                objDevice.Type = objTemp.Type;
                                objDevice.Name = objTemp.Name;
                                objDevice.Handle = objTemp.Handle;
                                objDevice.Serial_Number = objTemp.Serial_Number;
                                objDevice.Vendor_ID = objTemp.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }

                            // A device's LEDs join this region only when they hold breathing
                            // settings that Compare reports as equal to the group's settings. An
                            // LED with a null AssignedEffect would throw here on GetType.
                            var listLEDs = objSingleDevice.LEDs.FindAll(p => p.AssignedEffect.GetType() == typeof(BreathingEffectProperties) && ((BreathingEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect)).ToList();

                            if (listLEDs.Count() > 0)
                            {
                                // A cell list is added only when no key has the same Product_ID
                                // with keyboard type. Keys are Device objects, so a new Device for
                                // the same product and type is not added twice through this check.
                                if (r.Cells.Where(p => p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == (uint)DeviceType.Keyboard).Count() == 0)
                                {
                                    r.Cells.Add(objDevice, new List<DeviceCell>());
                                }

                                foreach (var led in listLEDs)
                                {
                                    r.AddCell(objDevice, led.Row, led.Column);
                                }

                            }
                        }

                        // Every region is added, even one with no cells.
                        lstRegions.Add(r);
                    }
                }
            }

            return lstRegions;
        }

        /// <summary>
        /// Call back taken from UI through event.
        /// </summary>
        /// <param name="e"> object holding the effect status properties</param>
        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }

        /// <summary>
        /// Gets the effect defualt names 
        /// </summary>
        /// <returns>returns list of names of the effect</returns>
        public override List<string> GetDefaultNames()
        {
            // These are the effect's default name in several UI languages. Existing names are
            // probably matched against this list, so entries should only be added, not changed.
            return new List<string>() { "Breathing", "Atmung", "Respiración", "Respiration", "ブリージング", "브리딩", "Respiração", "Пульсир подсв.", "呼吸效果", "呼吸燈" };
        }
    }
}
