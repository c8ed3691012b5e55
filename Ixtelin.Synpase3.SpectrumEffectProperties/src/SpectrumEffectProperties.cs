/*
 * Keeps the duration setting of a spectrum lighting effect and turns the LEDs that carry it into
 * backend effect regions. SpectrumEffectProperties stores one EffectDuration and raises a change
 * notification when it changes. It treats two instances as equal when their durations match.
 * SpectrumEffectPropertiesComparer applies that duration rule to DeviceLED items, so
 * GetDistinctEffects and GetRegions reduce a set of LEDs to one entry per duration.
 * SpectrumEffectProperties_Serializable holds the duration alone, and the two Mapping methods copy
 * it in each direction.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtelin.Synpase3.SpectrumEffectProperties
{
    /// <summary>
    /// Spectrum effect properties
    /// </summary>
    ///
    public class SpectrumEffectProperties : EffectPropertiesBase
    {
        /// <summary>
        /// GetRegions compares this value with a region key's Type when it decides whether to add a
        /// new cell list.
        /// </summary>
        private const uint KeyboardDeviceType = 7;

        private EffectDuration objEffectDuration;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SpectrumEffectProperties()
        {
            // New instances start at Medium until a caller or Mapping sets a different duration.
            this.objEffectDuration = EffectDuration.Medium;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Effect Duration
        /// </summary>
        public EffectDuration EffectDurationValue
        {
            get
            {
                return this.objEffectDuration;
            }
            set
            {
                // Assigning the current value again changes nothing and raises no notification.
                if (this.objEffectDuration != value)
                {
                    EffectDuration objOld = this.objEffectDuration;
                    this.objEffectDuration = value;

                    // The listener receives both the old and the new duration under this name,
                    // which differs from the property's name.
                    OnPropertyChanged("EffectDurations", objOld, value);
                }
            }
        }

        #endregion

        #region EffectPropertiesBase implementation

        /// <summary>
        /// Save
        /// </summary>
        public override void Save()
        {
            base.Save();
        }

        /// <summary>
        /// Clear
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Compare whether an object is equal to this one
        /// </summary>
        /// <param name="obj">Reference object</param>
        public override bool Compare(object obj, bool compareNullGradients = false)
        {
            // Null and string inputs return false before the cast, so only other objects reach the
            // duration check.
            bool blnResult = false;

            if (obj == null)
            {
                return blnResult;
            }
            else if (obj != null && obj.GetType() == typeof(string))
            {
                return blnResult;
            }

            SpectrumEffectProperties objRefObj = (SpectrumEffectProperties)obj;

            // Only the duration is compared, so two instances with equal durations are treated as
            // the same effect.
            if (this.EffectDurationValue == objRefObj.EffectDurationValue)
            {
                blnResult = true;
            }

            return blnResult;
        }

        /// <summary>
        /// GetDistinctEffects
        /// </summary>
        /// <param name="listLEDs">LED list</param>
        /// <returns>Set of distinct LEDs</returns>
        public override List<DeviceLED> GetDistinctEffects(List<DeviceLED> listLEDs)
        {
            // The comparer keeps the first LED for each duration, so LEDs with Medium, Fast,
            // Medium give a list of two.
            return listLEDs.Distinct(new SpectrumEffectPropertiesComparer()).ToList();
        }

        /// <summary>
        /// GetRegions
        /// </summary>
        /// <param name="objDeviceList">List of device</param>
        /// <returns>Region</returns>
        public override List<Contract.LightingEffectsLib.EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            // Every region covers all LEDs, across all devices, that share one spectrum duration.
            var regions = new List<Contract.LightingEffectsLib.EffectRegion>();
            List<DeviceLED> listLEDs = new List<DeviceLED>();
            foreach (var objDevice in objDeviceList)
            {
                listLEDs.AddRange(objDevice.LEDs);
            }
            // An empty or LED-less device list skips all work and returns an empty region list.
            if (listLEDs.Count > 0)
            {
                List<DeviceLED> distinctEffectLEDs = listLEDs.Distinct(new SpectrumEffectPropertiesComparer()).ToList();
                foreach (DeviceLED objDistinctEffect in distinctEffectLEDs)
                {
                    Contract.LightingEffectsLib.EffectRegion region = new Contract.LightingEffectsLib.EffectRegion();
                    // A distinct LED whose effect is not a spectrum effect produces no region.
                    if (objDistinctEffect.AssignedEffect is SpectrumEffectProperties)
                    {
                        region.Duration = UtilityFunctions.AssignEffectDurationtoBackend(((SpectrumEffectProperties)objDistinctEffect.AssignedEffect).EffectDurationValue);
                        // Each device is scanned for every distinct duration, so one device can
                        // add cells to several regions.
                        foreach (var objSingleDevice in objDeviceList)
                        {
                            //Get Device Info of device as per product ID
                            var objDeviceInfo = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Where(p => p.Product_ID == objSingleDevice.Product_ID).FirstOrDefault();
                            // If no plugged device has this product ID, the descriptor stays at
                            // its defaults and the RegionId is not copied.
                            Contract.Common.Device objDevice = new Contract.Common.Device();
                            if (objDeviceInfo != null)
                            {
                                objDevice.Product_ID = objDeviceInfo.Product_ID;
                                objDevice.Edition_ID = objDeviceInfo.Edition_ID;
                                objDevice.Type = objDeviceInfo.Type;
                                objDevice.Name = objDeviceInfo.Name;
                                objDevice.Handle = objDeviceInfo.Handle;
                                objDevice.Serial_Number = objDeviceInfo.Serial_Number;
                                objDevice.Vendor_ID = objDeviceInfo.Vendor_ID;
                                objDevice.RegionId = objSingleDevice.RegionId;
                            }
                            // GetType() is compared exactly, so LEDs whose effect is a subclass of
                            // SpectrumEffectProperties are not matched here, and Compare selects
                            // those with the current duration.
                            List<DeviceLED> listLEDCells = (objSingleDevice.LEDs.FindAll(p => p.AssignedEffect.GetType() == typeof(SpectrumEffectProperties) && ((SpectrumEffectProperties)p.AssignedEffect).Compare(objDistinctEffect.AssignedEffect))).ToList();
                            if (listLEDCells.Count() > 0)
                            {
                                // An empty cell list is added unless an existing key has the same
                                // product ID and a Type equal to KeyboardDeviceType.
                                if (region.Cells.Where(p => p.Key.Product_ID == objDevice.Product_ID && p.Key.Type == KeyboardDeviceType).Count() == 0)
                                {
                                    region.Cells.Add(objDevice, new List<Contract.LightingEffectsLib.DeviceCell>());
                                }
                                foreach (var led in listLEDCells)
                                {
                                    // Each matching LED adds its row and column under this
                                    // device's descriptor.
                                    region.AddCell(objDevice, led.Row, led.Column);
                                }
                            }
                        }
                        regions.Add(region);
                    }
                }
            }

            return regions;
        }

        /// <summary>
        /// Mapping
        /// </summary>
        /// <param name="objProperty">Property</param>
        public void Mapping(SpectrumEffectProperties_Serializable objProperty)
        {
            // The value goes through the property setter, so a changed duration raises the change
            // notification.
            this.EffectDurationValue = objProperty.EffectDurationValue;
        }
        public override List<string> GetDefaultNames()
        {
            // Returns the effect's display name in several languages. A new list is built on each
            // call, so callers may change it.
            return new List<string>
            {
                "Spectrum Cycling",
                "Spektrum",
                "Rotación de espectro",
                "Cycle de spectre",
                "スペクトラムサイクリング",
                "스펙트럼 사이클링",
                "Ciclo de Espectros",
                "Циклич. перекл. цветов",
                "光谱循环",
                "光譜循環效果",
            };
        }
        #endregion
    }

    public class SpectrumEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {

        #region IEqualityComparer<DeviceLED> implementation

        public bool Equals(DeviceLED x, DeviceLED y)
        {
            // The same instance, or two nulls, counts as equal before any effect is checked.
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
            {
                return false;
            }

            // Check whether both the contexts are same
            if (!(x.AssignedEffect is SpectrumEffectProperties) || !(y.AssignedEffect is SpectrumEffectProperties))
            {
                return false;
            }

            return (((SpectrumEffectProperties)x.AssignedEffect).EffectDurationValue == ((SpectrumEffectProperties)y.AssignedEffect).EffectDurationValue);
        }

        public int GetHashCode(DeviceLED objLED)
        {
            // A null LED hashes to 0, which fits Equals treating two nulls as equal.
            if (Object.ReferenceEquals(objLED, null))
            {
                return 0;
            }

            if (!(objLED.AssignedEffect is SpectrumEffectProperties))
            {
                return 0;
            }
            // LEDs with equal durations get equal hashes, so the hash agrees with Equals.
            return  ((SpectrumEffectProperties)objLED.AssignedEffect).EffectDurationValue.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Class used to serialize an object of Spectrum properties.
    /// </summary>
    [Serializable]
    public class SpectrumEffectProperties_Serializable
    {
        #region Properties

        /// <summary>
        /// Effect duration
        /// </summary>
        public EffectDuration EffectDurationValue { get; set; }

        #endregion

        #region Methods Implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public SpectrumEffectProperties_Serializable()
        {
        }

        /// <summary>
        /// Mapping
        /// </summary>
        /// <param name="objProperty">Spectrum properties</param>
        public void Mapping(SpectrumEffectProperties objProperty)
        {
            // The source is read directly, so this object holds the duration and can be serialized
            // apart from the property instance.
            this.EffectDurationValue = objProperty.EffectDurationValue;
        }

        #endregion
    }
}
