/*
 * Stores the two colors and duration of a reactive lighting effect and turns the LEDs that carry
 * such effects into playback regions. Setters raise change notifications through the base class.
 * GetRegions pools the LEDs of the given devices and groups them by equal settings using
 * ReactiveEffectPropertiesComparer. For each group it builds one EffectRegion holding two colors,
 * a backend duration and the matching cells of every device. Compare and the comparer test the
 * same three fields, so grouping and per-LED matching agree.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Ixtelin.Synpase3.ReactiveEffectProperties
{
    /// <summary>
    /// This effect class implements Reactive Effect and can be used
    /// to create Reactive lighting effects.
    /// </summary>
    public class ReactiveEffectProperties : EffectPropertiesBase
    {
        /// <summary>
        /// Until Color1 is set, this field holds the zero Color, whose alpha is 0, so GetRegions
        /// treats it as a blank color.
        /// </summary>
        private Color color1;
        private Color color2;
        private EffectDuration objEffectDuration;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ReactiveEffectProperties() : base()
        {
            // New instances start with the Short duration.
            objEffectDuration = EffectDuration.Short;
        }

        /// <summary>
        /// Holds the primary color of Reactive Effect
        /// </summary>
        public Color Color1
        {
            get
            {
                return color1;
            }
            set
            {
                // Assigning an equal color is a no-op, so no notification is raised; otherwise
                // both old and new values are passed to OnPropertyChanged.
                if (color1 != value)
                {
                    var oldValue = color1;
                    color1 = value;
                    OnPropertyChanged("Color1", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Holds the secondary color of Reactive Effect
        /// </summary>
        public Color Color2
        {
            get
            {
                return color2;
            }
            set
            {
                if (color2 != value)
                {
                    var oldValue = color2;
                    color2 = value;
                    OnPropertyChanged("Color2", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Duration Enums
        /// </summary>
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
                    var oldValue = objEffectDuration;
                    objEffectDuration = value;
                    // Listeners see this change under the name "EffectDurations", not the
                    // property's own name, so code that matches on the name must use that string.
                    OnPropertyChanged("EffectDurations", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Saves the Effect object
        /// </summary>
        public override void Save()
        {
            // Adds nothing beyond the base behavior; the color and duration fields are not touched
            // here.
            base.Save();
        }

        /// <summary>
        /// Clears the Effect object
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Determines whether this instance and specified object are same.
        /// </summary>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            // Returns false for null and for a string; any other argument is cast to
            // ReactiveEffectProperties, so callers must pass that type, as GetRegions does after
            // checking the LED's effect type.
            bool isequal = false;
            if (obj == null)
                return isequal;

            if ((null != obj) && (typeof(string) == obj.GetType()))
            {
                //This Check is for Fail-safe behavior when we dont get effect as object type
                return isequal;
            }

            // Only Color1, Color2 and the duration decide equality; state held by the base class
            // is not compared.
            if (Color1 == ((ReactiveEffectProperties)obj).Color1 && Color2 == ((ReactiveEffectProperties)obj).Color2 && EffectDurationValue == ((ReactiveEffectProperties)obj).EffectDurationValue)
            {
                isequal = true;
            }
            return isequal;
        }

        /// <summary>
        /// Gets only Unique effects given list of Leds in Device
        /// </summary>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // Distinct keeps the first LED of each group with equal settings; LEDs whose effect is
            // not reactive never equal one another unless they are the same instance, so each of
            // them is kept.
            return listLEDs.Distinct(new ReactiveEffectPropertiesComparer()).ToList();
        }

        /// <summary>
        /// Returns the regions information of Reactive effect required for playing.
        /// </summary>
        /// <returns>Returns the list of regions information for Reactive effect</returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            // Stays empty when no devices are passed or the devices have no LEDs.
            List<EffectRegion> listEffectRegions = new List<EffectRegion>();
            List<DeviceLED> objAllLEDs = new List<DeviceLED>();
            foreach (var objDeviceInfo in objDeviceList)
            {
                // LEDs from all devices are pooled, so one setting used on several devices yields
                // a single region.
                objAllLEDs.AddRange(objDeviceInfo.LEDs);
            }

            if (objAllLEDs.Count > 0)
            {
                // For example, three keyboard LEDs and one mouse LED, all red/blue/Short, give one
                // distinct entry and later one region covering both devices.
                var listDistinctEffects = objAllLEDs.Distinct(new ReactiveEffectPropertiesComparer()).ToList();

                foreach (var objDistinctEffect in listDistinctEffects)
                {
                    EffectRegion objEffectRegion = new EffectRegion();

                    var rzcolor1 = new RzColor();

                    // Distinct entries whose effect is not reactive produce no region.
                    if (objDistinctEffect.AssignedEffect is ReactiveEffectProperties)
                    {
                        // A color with alpha 0 becomes a blank RzColor and its RGB is ignored;
                        // e.g. a red with A = 0 is sent as blank, not as red.
                        if (((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color1.A == 0)
                        {
                            rzcolor1.Alpha = 0;
                            rzcolor1.IsBlank = true;
                        }
                        else
                        {
                            rzcolor1.Red = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color1.R;
                            rzcolor1.Green = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color1.G;
                            rzcolor1.Blue = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color1.B;
                            rzcolor1.Alpha = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color1.A;
                        }

                        var rzcolor2 = new RzColor();

                        if (((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color2.A == 0)
                        {
                            rzcolor2.Alpha = 0;
                            rzcolor2.IsBlank = true;
                        }
                        else
                        {
                            rzcolor2.Red = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color2.R;
                            rzcolor2.Green = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color2.G;
                            rzcolor2.Blue = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color2.B;
                            rzcolor2.Alpha = ((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).Color2.A;
                        }

                        // Colors are added in a fixed order: Color1, then Color2.
                        objEffectRegion.Colors.Add(rzcolor1);
                        objEffectRegion.Colors.Add(rzcolor2);

                        objEffectRegion.Duration = UtilityFunctions.AssignEffectDurationtoBackend(((ReactiveEffectProperties)objDistinctEffect.AssignedEffect).EffectDurationValue);

                        // Every device in the input is scanned, not only the one the distinct LED
                        // came from.
                        foreach (var objSingleDevice in objDeviceList)
                        {
                            // The plugged device is found by product ID; if none matches,
                            // objDevice keeps the fields of a new Device, including RegionId, and
                            // is still used as the key below.
                            var objDeviceFromSetting = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            Device objDevice = new Device();
                            if (null != objDeviceFromSetting)
                            {
                                objDevice.Product_ID = objDeviceFromSetting.Product_ID;
                                objDevice.Edition_ID = objDeviceFromSetting.Edition_ID;
                                objDevice.Type = objDeviceFromSetting.Type;
                                objDevice.Name = objDeviceFromSetting.Name;
                                objDevice.Serial_Number = objDeviceFromSetting.Serial_Number;
                                objDevice.Handle = objDeviceFromSetting.Handle;
                                objDevice.Vendor_ID = objDeviceFromSetting.Vendor_ID;

                                objDevice.RegionId = objSingleDevice.RegionId;
                            }

                            // An LED matches only if its effect's runtime type is exactly
                            // ReactiveEffectProperties and Compare finds its colors and duration
                            // equal to the group's.
                            var objCurrentEffectLEDs = objSingleDevice.LEDs.FindAll(p => typeof(ReactiveEffectProperties) == p.AssignedEffect.GetType() && ((ReactiveEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect, false)).ToList();
                            // Devices with no matching LEDs add nothing to this region.
                            if (objCurrentEffectLEDs.Count() > 0)
                            {
                                // Create key value pair if the device is not present in region dictionary.
                                if (objEffectRegion.Cells.Where(p => p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == ((uint)DeviceType.ChromaAddressableDevice)).Count() == 0)
                                {
                                    // The entry is added only when no key has this product ID with
                                    // type ChromaAddressableDevice; for a device of another type
                                    // that test always passes, so an entry is added for each
                                    // device that has matching LEDs.
                                    objEffectRegion.Cells.Add(objDevice, new List<DeviceCell>());
                                }

                                foreach (var objCurrentEffectLED in objCurrentEffectLEDs)
                                {
                                    // Each matching LED contributes its row and column as a cell
                                    // of this device.
                                    objEffectRegion.AddCell(objDevice, objCurrentEffectLED.Row, objCurrentEffectLED.Column);

                                }
                            }
                        }
                        listEffectRegions.Add(objEffectRegion);
                    }
                }
            }
            return listEffectRegions;
        }

        /// <summary>
        /// Performs appropriate actions to reflect the changes when properties undo/redo functionality is performed by the user.
        /// </summary>
        /// <param name="e">Arguments which houses property name and old value</param>
        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            
            // No reactive-specific handling; the base class processes the undo/redo change.
            base.OnUndoRedoPropertiesChanged(e);
        }

        /// <summary>
        /// List of Strings which tracks the default names of Reactive effect.
        /// </summary>
        public override List<string> GetDefaultNames()
        {
            // A new list is built on every call, so callers may change it freely.
            return new List<string>
            {
                "Reactive",
                "Reaktiv",
                "Reactivo",
                "Réactif",
                "リアクティブ",
                "리액티브",
                "Reativo",
                "Динам подсв.",
                "响应效果",
                "互動光效果"
            };
        }
    }

    /// <summary>
    /// Implements Equals and GetHashCode for Reactive
    /// </summary>
    public class ReactiveEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        /// <summary>
        /// Determines whether the specified list is equal to the current effect.
        /// </summary>
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            // Check whether the compared objects reference the same data. 
            if (Object.ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null. 
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;
            else if (!(x.AssignedEffect is ReactiveEffectProperties) || !(y.AssignedEffect is ReactiveEffectProperties))
                return false;

            // Compares the same three fields as Compare, so the groups Distinct forms are exactly
            // the LEDs GetRegions later matches per device.
            return (((ReactiveEffectProperties)x.AssignedEffect).Color1 == ((ReactiveEffectProperties)y.AssignedEffect).Color1)
                    && (((ReactiveEffectProperties)x.AssignedEffect).Color2 == ((ReactiveEffectProperties)y.AssignedEffect).Color2)
                    && (((ReactiveEffectProperties)x.AssignedEffect).EffectDurationValue == ((ReactiveEffectProperties)y.AssignedEffect).EffectDurationValue);
        }

        /// <summary>
        /// Returns a hash code.
        /// </summary>
        public int GetHashCode(DeviceLED objLED)
        {
            // Null LEDs and non-reactive effects all hash to 0; this stays consistent because
            // Equals never reports them equal to a different instance.
            if (Object.ReferenceEquals(objLED, null))
                return 0;
            else if (!(objLED.AssignedEffect is ReactiveEffectProperties))
                return 0;

            var hashColor1 = ((ReactiveEffectProperties)objLED.AssignedEffect).Color1.GetHashCode();

            var hashColor2 = ((ReactiveEffectProperties)objLED.AssignedEffect).Color2.GetHashCode();

            var hashEffectDuartion = ((ReactiveEffectProperties)objLED.AssignedEffect).EffectDurationValue.GetHashCode();

            // XOR makes the hash order-independent: swapping Color1 and Color2 gives the same
            // hash, and Equals still tells them apart. When Color1 equals Color2, their hashes
            // cancel and only the duration hash remains.
            return hashColor1 ^ hashColor2 ^ hashEffectDuartion;
        }
    }
}
