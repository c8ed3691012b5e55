using System;
using System.Runtime.InteropServices;
using ValdeNia_ManagedCommon;
using Common.Internal;
using Contract.LedBrightnessLib;
using Contract.LedBrightnessRegionLib;

namespace Resolver
{
    /// <summary>
    /// Device side of the LED brightness features: applies the brightness of a device, or of one
    /// of its regions, through LightingModule and reads it back. Registered once for both
    /// features (CLightingPackage).
    /// </summary>
    public class LightingResolver : IDeviceFeatureResolver<LedBrightness>, IDeviceFeatureResolver<LedBrightnessRegion>, IDisposable
    {
        public LightingResolver()
        {
            // Like LightingStateResolver, the Id is the module's pid; CLightingPackage has
            // initialised LightingModule before any resolver is built.
            Id = (int)LightingModule.Feature_GetModulePid();
        }

        public virtual int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        #region Implementation of IDeviceFeatureResolver<LedBrightness>

        /// <summary>
        /// Brightness is only applied and read, so Add and Delete always return false.
        /// </summary>
        public virtual bool Add(ref LedBrightness rpItem)
        {
            return false;
        }

        public virtual bool Delete(LedBrightness pItem)
        {
            return false;
        }

        /// <summary>
        /// A State of Off applies brightness 0 whatever Brightness holds.
        /// </summary>
        public virtual bool Set(LedBrightness pItem)
        {
            if (pItem == null || pItem.Device == null)
            {
                return false;
            }

            uint brightness = (pItem.State == (uint)LedBrightness.BrightnessState.Off) ? 0 : pItem.Brightness;
            using (CDeviceInstM instance = new CDeviceInstM(pItem.Device))
            {
                return LightingModule.Lighting_SetBrightness(instance.DeviceInst(), brightness);
            }
        }

        /// <summary>
        /// Reads the brightness the device runs at; 0 reads as State Off.
        /// </summary>
        public virtual bool Get(ref LedBrightness rpItem)
        {
            if (rpItem == null || rpItem.Device == null)
            {
                return false;
            }

            using (CDeviceInstM instance = new CDeviceInstM(rpItem.Device))
            {
                uint brightness;
                if (!LightingModule.Lighting_GetBrightness(instance.DeviceInst(), out brightness))
                {
                    return false;
                }

                rpItem.Brightness = brightness;
                rpItem.State = (brightness == 0) ? (uint)LedBrightness.BrightnessState.Off : (uint)LedBrightness.BrightnessState.On;
                return true;
            }
        }

        #endregion

        #region Implementation of IDeviceFeatureResolver<LedBrightnessRegion>

        public virtual bool Add(ref LedBrightnessRegion rpItem)
        {
            return false;
        }

        public virtual bool Delete(LedBrightnessRegion pItem)
        {
            return false;
        }

        /// <summary>
        /// Same rule as the device brightness, for the item's RegionId; a region the device does
        /// not have fails.
        /// </summary>
        public virtual bool Set(LedBrightnessRegion pItem)
        {
            if (pItem == null || pItem.Device == null)
            {
                return false;
            }

            uint brightness = (pItem.State == (uint)LedBrightness.BrightnessState.Off) ? 0 : pItem.Brightness;
            using (CDeviceInstM instance = new CDeviceInstM(pItem.Device))
            {
                return LightingModule.Lighting_SetRegionBrightness(instance.DeviceInst(), pItem.RegionId, brightness);
            }
        }

        public virtual bool Get(ref LedBrightnessRegion rpItem)
        {
            if (rpItem == null || rpItem.Device == null)
            {
                return false;
            }

            using (CDeviceInstM instance = new CDeviceInstM(rpItem.Device))
            {
                uint brightness;
                if (!LightingModule.Lighting_GetRegionBrightness(instance.DeviceInst(), rpItem.RegionId, out brightness))
                {
                    return false;
                }

                rpItem.Brightness = brightness;
                rpItem.State = (brightness == 0) ? (uint)LedBrightness.BrightnessState.Off : (uint)LedBrightness.BrightnessState.On;
                return true;
            }
        }

        #endregion

        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool fromUserCode)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private int m_id;
    }
}
