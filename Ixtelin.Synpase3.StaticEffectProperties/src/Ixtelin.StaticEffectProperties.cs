using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;

namespace Ixtelin.Synpase3.StaticEffectProperties
{
    /// <summary>
    /// Contains all the properties the effect has.
    /// 1. Color
    /// </summary>
    public class StaticEffectProperties : EffectPropertiesBase
    {
        #region Member Variables
        /// <summary>
        /// Currently selected color for the static effect.
        /// </summary>
        private Color selectedColor;
        #endregion
        
        /// <summary>
        /// constructor
        /// </summary>
        public StaticEffectProperties()
        {
        }

        #region Public properties
        /// <summary>
        /// Gets or sets the current Color of the static effect.
        /// </summary>
        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                // The change event fires only on a real change, with the old and new colors passed
                // along so undo can restore the old value.
                if (selectedColor != value)
                {
                    Color oldValue = selectedColor;
                    selectedColor = value;
                    OnPropertyChanged(nameof(SelectedColor), oldValue, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Saves(update) the properties
        /// </summary>
        public override void Save()
        {
            base.Save();
        }

        /// <summary>
        /// Clears the properties values
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }


        /// <summary>
        /// Compares the effect Properties values
        /// </summary>
        /// <param name="obj">StaticEffectProperties object</param>
        /// <param name="compareNullGradients">Used for checking if you want to compare Empty Gradient</param>
        /// <returns></returns>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            bool isEqual = false;// set it to false;

            if (obj == null)
                return isEqual;

            // A string argument is treated as not equal. Any other type that is not
            // StaticEffectProperties throws InvalidCastException on the cast below.
            if (obj != null && obj.GetType() == typeof(string))
                return isEqual;

            StaticEffectProperties objStatic = (StaticEffectProperties)obj;


            // Only the color is compared, so compareNullGradients has no effect for this effect.
            if (SelectedColor == objStatic.SelectedColor)
            {
                isEqual = true;
            }
            return isEqual;
        }

        #region Virtual Overrides

        /// <summary>
        /// Returns the list of distinct LED from the input LED list
        /// </summary>
        /// <param name="listLEDs">List of all the LEDs</param>
        /// <returns>Returns List of Distinct LEDs</returns>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            return listLEDs.Distinct(new StaticEffectPropertiesComparer()).ToList();
        }
        /// <summary>
        /// Returns a list of all region for each Effect i.e Each Region contains the effect Colors for eacch Device  
        /// </summary>
        /// <param name="objDeviceList">List of Devices where Effect is applied</param>
        /// <returns>Returns a list of Regions</returns>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            var returnRegions = new List<EffectRegion>();

            // All devices' lights are pooled first so that one region covers every device sharing
            // a color.
            var allLEDs = new List<DeviceLED>();
            foreach (DeviceInfo objSingleDevice in objDeviceList)
            {
                allLEDs.AddRange(objSingleDevice.LEDs);
            }

            // take out the distinct effect
            if (allLEDs.Count > 0)
            {
                // Lights are grouped by exact color including alpha, so two lights with the same
                // RGB but different alpha end up in separate regions; lights without a static
                // effect never match anything, so each becomes its own group.
                var distinctEffects = allLEDs.Distinct(new StaticEffectPropertiesComparer()).ToList();
                foreach (var objDistinctEffect in distinctEffects)
                {
                    var objRegion = new EffectRegion();
                    // Lights whose effect is not static can come through as their own distinct
                    // entries; they are skipped here and yield no region.
                    if (objDistinctEffect.AssignedEffect is StaticEffectProperties)
                    {
                        var objColor = new Contract.Common.RzColor();
                        // A fully transparent color is sent as blank rather than as black, so RGB
                        // is left unset whatever the stored channels hold.
                        if (((StaticEffectProperties)objDistinctEffect.AssignedEffect).SelectedColor.A == 0)
                        {
                            objColor.Alpha = 0;
                            objColor.IsBlank = true;
                        }
                        else
                        {
                            objColor.Red = ((StaticEffectProperties)objDistinctEffect.AssignedEffect).SelectedColor.R;
                            objColor.Green = ((StaticEffectProperties)objDistinctEffect.AssignedEffect).SelectedColor.G;
                            objColor.Blue = ((StaticEffectProperties)objDistinctEffect.AssignedEffect).SelectedColor.B;
                            objColor.Alpha = ((StaticEffectProperties)objDistinctEffect.AssignedEffect).SelectedColor.A;
                        }
                        objRegion.Colors.Add(objColor);
                        // add all the cells
                        foreach (var objSingleDevice in objDeviceList)
                        {
                            // Only the first plugged device with a matching Product_ID is used, so
                            // two plugged devices of the same product share one identity. When
                            // none matches, an empty Device is used as the key.
                            var productDevice = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            Device devicegetting = new Device();
                            if (productDevice != null)
                            {
                                devicegetting.Product_ID = productDevice.Product_ID;
                                devicegetting.Edition_ID = productDevice.Edition_ID;
                                devicegetting.Type = productDevice.Type;
                                devicegetting.Name = productDevice.Name;
                                devicegetting.Serial_Number = productDevice.Serial_Number;
                                devicegetting.Handle = productDevice.Handle;
                                devicegetting.Vendor_ID = productDevice.Vendor_ID;
                                devicegetting.RegionId = objSingleDevice.RegionId;
                            }

                            // Each device is searched again for every distinct color, so the work
                            // grows with colors times devices times lights. AssignedEffect must
                            // not be null here, or GetType throws.
                            var findLEDs = objSingleDevice.LEDs.FindAll(p =>
                                p.AssignedEffect.GetType() == typeof(StaticEffectProperties)
                                && ((StaticEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect, false)).ToList();

                            
                            if (findLEDs.Count() > 0)
                            {
                                // A device gets its cell list only once per region; without this
                                // check, adding the same device key a second time would throw on
                                // Dictionary-style Add. The Type 7 test narrows the duplicate
                                // check to that device type only.
                                if (objRegion.Cells.Where(p => p.Key.Product_ID == devicegetting.Product_ID && p.Key.Type == 7u).Count() == 0)
                                {
                                    objRegion.Cells.Add(devicegetting, new List<DeviceCell>());
                                }

                                foreach (var singlecell in findLEDs)
                                {
                                    objRegion.AddCell(devicegetting, singlecell.Row, singlecell.Column);

                                }
                            }

                        }
                        // A region is added even when no device contributed cells, so its Colors
                        // list holds one color with no cells.
                        returnRegions.Add(objRegion);
                    }
                }

            }

            return returnRegions;
        }

        /// <summary>
        /// Gets called when the properties for this effect are changed 
        /// </summary>
        /// <param name="e">Properties values passed </param>
        public override void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }

        public override List<string> GetDefaultNames()
        {

            // One name per supported language; the order is kept as is, so callers that read names
            // by position still line up.
            return new List<string> { "Static",
                "Statisch",
                "Estático",
                "Statique",
                "スタティック",
                "스태틱",
                "Estático",
                "Статичес.",
                "静态效果",
                "定色光" };
        }
        #endregion 
    }

    /// <summary>
    /// Equality and hash both depend only on SelectedColor; they must stay in step, or Distinct
    /// will split or merge groups wrongly.
    /// </summary>
    public class StaticEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            // Check whether the compared objects reference the same data.
            if (Object.ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            // A light without a static effect never equals another, unless it is the same
            // reference.
            if (x.AssignedEffect as StaticEffectProperties == null)
                return false;

            if (y.AssignedEffect as StaticEffectProperties == null)
                return false;

            return ((StaticEffectProperties)x.AssignedEffect).SelectedColor == ((StaticEffectProperties)y.AssignedEffect).SelectedColor;
        }

        public int GetHashCode(DeviceLED objLED)
        {
            // Null lights and non-static effects all hash to 0; that is allowed because Equals
            // treats them as unequal.
            if (Object.ReferenceEquals(objLED, null)) return 0;

            if (objLED.AssignedEffect as StaticEffectProperties == null)
                return 0;

            var objStaticEffect = ((StaticEffectProperties)objLED.AssignedEffect);

            return objStaticEffect.SelectedColor.GetHashCode();

        }
    }
}
