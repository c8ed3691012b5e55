/*
 * Holds the top and bottom colors of a fire lighting effect and turns the LEDs that carry such
 * effects into effect regions. The color setters raise a change notification through the base
 * class, and only when the value actually changes. GetRegions collects every device's LEDs and
 * uses FireEffectPropertiesComparer to keep one LED per distinct top/bottom color pair. For each
 * pair it builds a region that holds the two colors, followed by the matching cells of every
 * device. Compare and the comparer both treat two effects as equal when both colors match, so the
 * grouping and the per-device cell search agree.
 */
namespace Ixtelin.Synpase3.FireEffectProperties
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Media;
    using Contract.Common;
    using Contract.LightingEffectsLib;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.EffectPropertiesBase;

    public class FireEffectProperties : EffectPropertiesBase
    {
        /// <summary>
        /// Starts as default(Color), with every channel zero, including alpha, so GetRegions sends
        /// an unset color as blank.
        /// </summary>
        private Color topColor;
        private Color bottomColor;

        public FireEffectProperties()
        {
        }

        public Color TopColor
        {
            get
            {
                return this.topColor;
            }

            set
            {
                // Assigning an equal color does nothing, so listeners see only real changes, each
                // one with its previous and new value.
                if (this.topColor != value)
                {
                    var oldValue = this.topColor;
                    this.topColor = value;
                    this.OnPropertyChanged("TopColor", oldValue, value);
                }
            }
        }

        public Color BottomColor
        {
            get
            {
                return this.bottomColor;
            }

            set
            {
                // Follows the same rule as TopColor: the notification fires only on a real change
                // and carries the old value.
                if (this.bottomColor != value)
                {
                    var oldValue = this.bottomColor;
                    this.bottomColor = value;
                    this.OnPropertyChanged("BottomColor", oldValue, value);
                }
            }
        }

        public override void Save()
        {
            base.Save();
        }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Returns true only when obj has the same top and bottom colors; null and strings give
        /// false. The flag starts false, so every path without a full match ends in false.
        /// </summary>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            bool flag = false;
            if (obj == null)
            {
                return flag;
            }

            if (obj != null && obj.GetType() != typeof(string))
            {
                if (this.TopColor == ((FireEffectProperties)obj).TopColor && this.BottomColor == ((FireEffectProperties)obj).BottomColor)
                {
                    flag = true;
                }

                return flag;
            }

            return flag;
        }

        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // Keeps the first LED of each distinct top/bottom color pair, in input order. An LED
            // whose effect is not exactly FireEffectProperties equals only itself, so each such
            // LED is kept.
            var result = listLEDs.Distinct(new FireEffectPropertiesComparer()).ToList();
            return result;
        }

        /// <summary>
        /// Produces one region per distinct fire color pair across all devices; an empty device
        /// list, or devices without LEDs, gives an empty list. Example: LEDs colored (red, yellow),
        /// (red, yellow) and (blue, white) yield two regions, and the first one holds the cells of
        /// both red/yellow LEDs.
        /// </summary>
        public override List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            List<EffectRegion> objRegionList = new List<EffectRegion>();
            List<DeviceLED> overallLEDList = new List<DeviceLED>();
            foreach (DeviceInfo objDeviceInfo in objDeviceList)
            {
                overallLEDList.AddRange(objDeviceInfo.LEDs);
            }

            if (overallLEDList.Count > 0)
            {
                List<DeviceLED> objDistinctEffects = overallLEDList.Distinct(new FireEffectPropertiesComparer()).ToList();

                foreach (DeviceLED objDistinctEffect in objDistinctEffects)
                {
                    EffectRegion objRegion = new EffectRegion();
                    RzColor rzTopColor = new RzColor();
                    // A distinct entry whose effect is not a FireEffectProperties produces no
                    // region.
                    if (objDistinctEffect.AssignedEffect is FireEffectProperties)
                    {
                        // A fully transparent color is sent as blank, with alpha zero and its red,
                        // green and blue left at the RzColor defaults; any other alpha copies all
                        // four channels.
                        if (((FireEffectProperties)objDistinctEffect.AssignedEffect).TopColor.A == 0)
                        {
                            rzTopColor.Alpha = 0;
                            rzTopColor.IsBlank = true;
                        }
                        else
                        {
                            rzTopColor.Red = ((FireEffectProperties)objDistinctEffect.AssignedEffect).TopColor.R;
                            rzTopColor.Green = ((FireEffectProperties)objDistinctEffect.AssignedEffect).TopColor.G;
                            rzTopColor.Blue = ((FireEffectProperties)objDistinctEffect.AssignedEffect).TopColor.B;
                            rzTopColor.Alpha = ((FireEffectProperties)objDistinctEffect.AssignedEffect).TopColor.A;
                        }

                        RzColor rzBottomColor = new RzColor();
                        if (((FireEffectProperties)objDistinctEffect.AssignedEffect).BottomColor.A == 0)
                        {
                            rzBottomColor.Alpha = 0;
                            rzBottomColor.IsBlank = true;
                        }
                        else
                        {
                            rzBottomColor.Red = ((FireEffectProperties)objDistinctEffect.AssignedEffect).BottomColor.R;
                            rzBottomColor.Green = ((FireEffectProperties)objDistinctEffect.AssignedEffect).BottomColor.G;
                            rzBottomColor.Blue = ((FireEffectProperties)objDistinctEffect.AssignedEffect).BottomColor.B;
                            rzBottomColor.Alpha = ((FireEffectProperties)objDistinctEffect.AssignedEffect).BottomColor.A;
                        }

                        // The order matters: the top color sits at index 0 and the bottom color at
                        // index 1 of the region's colors.
                        objRegion.Colors.Add(rzTopColor);
                        objRegion.Colors.Add(rzBottomColor);

                        foreach (var objSingleDevice in objDeviceList)
                        {
                            // Device identity comes from the application's plugged-device list,
                            // matched by Product_ID. When there is no match, objDevice stays a
                            // new, unfilled Device, and RegionId is not copied either.
                            var preInstalledDevice = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();

                            Device objDevice = new Device();
                            if (preInstalledDevice != null)
                            {
                                objDevice.Product_ID = preInstalledDevice.Product_ID;
                                objDevice.Edition_ID = preInstalledDevice.Edition_ID;
                                objDevice.Type = preInstalledDevice.Type;
                                objDevice.Name = preInstalledDevice.Name;
                                objDevice.Handle = preInstalledDevice.Handle;
                                objDevice.Serial_Number = preInstalledDevice.Serial_Number;
                                objDevice.Vendor_ID = preInstalledDevice.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }

                            // Matches by exact type and by Compare, so only LEDs with this
                            // distinct LED's colors are gathered into this region. Each device is
                            // searched on its own.
                            var objSingleDeviceLEDList = objSingleDevice.LEDs.FindAll(p => p.AssignedEffect.GetType() == typeof(FireEffectProperties) && ((FireEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect)).ToList();
                            if (objSingleDeviceLEDList.Count() > 0)
                            {
                                // Registers an empty cell list for objDevice only if no key with
                                // the same Product_ID and Type 7u is present yet; AddCell then
                                // places each LED's row and column under objDevice.
                                if (objRegion.Cells.Where(p => p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == 7u).Count() == 0)
                                {
                                    objRegion.Cells.Add(objDevice, new List<DeviceCell>());
                                }

                                foreach (DeviceLED objLED in objSingleDeviceLEDList)
                                {
                                    objRegion.AddCell(objDevice, objLED.Row, objLED.Column);
                                }
                            }
                        }

                        // The region is added only after every device has been scanned for
                        // matching cells.
                        objRegionList.Add(objRegion);
                    }
                }
            }

            return objRegionList;
        }

        public override void OnUndoRedoPropertiesChanged(Ixtelin.Welbevia.EffectPropertiesBase.EffectPropertiesEventArgs e)
        {
            base.OnUndoRedoPropertiesChanged(e);
        }

        /// <summary>
        /// Builds a new list on every call, so a caller that changes it does not affect later
        /// calls.
        /// </summary>
        public override List<string> GetDefaultNames()
        {
            List<string> defaultNames = new List<string>() { "Fire", "Feuer", "Feu", "Brillo", "ファイヤ", "발사", "Fogo", "Огонь", "火焰效果", "火焰" };
            return defaultNames;
        }
    }
}
