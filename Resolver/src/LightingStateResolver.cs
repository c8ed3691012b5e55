/*
 * Connects device-detection events and LED power-state requests to a native lighting module. The
 * resolver registers every already-connected device with the module when constructed, then follows
 * add and remove events so the module's device set stays current. Set is the only operation that
 * does work: it passes the on/off state to the lighting-state object and an idle-state manager,
 * then writes a brightness to the module, zero for Off or the value read from a matching
 * brightness resolver for On. The package calls Feature_Init when it is constructed, registers
 * both resolvers as container singletons, and calls Feature_DeInit when disposed from user code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ValdeNia_ManagedCommon;
using System.Runtime.InteropServices;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.DeviceDetection;
using Common.Internal;
using Common.LightingLib;
using Contract.LedBrightnessLib;
using Contract.LedBrightnessRegionLib;
using Contract.LedPowerStateLib;
using Contract.LightingEffectsLib;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;

namespace Resolver
{
    public class LightingStateResolver : IDeviceFeatureResolver<LedPowerState>, IDisposable
    {
        /// <summary>
        /// Dependencies are stored before the device walk. The devices in devices.List are handed
        /// to the module once, here; any later changes arrive through the detection events.
        /// </summary>
        public LightingStateResolver(IDeviceDetection detection, IThreadSafeList<ConnectedDevice> devices, IFeatureManager featureManager, IChromaLightingState chromaLightingState, IEnumerable<IDataFeatureResolver<LedBrightness>> ledPowerSettingsResolvers, IEnumerable<ISystemLightingIdleState> pSystemLightingIdleStates)
        {
            m_featureManager = featureManager;
            m_chromaLightingState = chromaLightingState;
            m_ledBrightnessResolvers = ledPowerSettingsResolvers;
            m_pSystemLightingIdleStates = pSystemLightingIdleStates;

            // With a null detection source no events are subscribed, so devices connected after
            // construction never reach the module.
            if (detection != null)
            {
                detection.DeviceAdded += DeviceAdded;
                detection.DeviceRemoved += DeviceRemoved;
            }

            foreach (var device in devices.List)
            {
                // The wrapper is disposed as soon as its DeviceInst has been passed to the module,
                // so the native handle is used only inside this block.
                using (CDeviceInstM instance = new CDeviceInstM(device.Device))
                {
                    LightingModule.Feature_AddDevice(instance.DeviceInst());
                }
            }

            // Id is read from Feature_GetModulePid after the existing devices have been added.
            Id = (int)LightingModule.Feature_GetModulePid();

        }

        #region Implementation of IDeviceFeatureResolver

        public virtual void DeviceAdded(DeviceDetection_EventArgs args)
        {
            using (CDeviceInstM instance = new CDeviceInstM(args.Device))
            {
                LightingModule.Feature_AddDevice(instance.DeviceInst());
            }
        }

        public virtual void DeviceRemoved(DeviceDetection_EventArgs args)
        {
            using (CDeviceInstM instance = new CDeviceInstM(args.Device))
            {
                LightingModule.Feature_RemoveDevice(instance.DeviceInst());
            }
        }

        public virtual int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Add, Delete and Get always return false; power state can only be written, through Set.
        /// </summary>
        public virtual bool Add(ref LedPowerState rpItem)
        {
            return false;
        }

        public virtual bool Delete(LedPowerState pItem)
        {
            return false;
        }

        public virtual bool Set(LedPowerState pItem)
        {
            bool retValue = true;
            bool fIdle = false; // 0 - indicates start of idle lighting update (when LedPowerState = 1); 1 -  indicates end of idle lighting update (when LedPowerState = 0)
            IDataFeatureResolver<LedBrightness> resolver = null;
            using (CDeviceInstM instance = new CDeviceInstM(pItem.Device))
            {
                // The enabled flag goes only to devices that have the LightingEffects feature, and
                // only when a lighting-state object was injected. Any state other than Off counts
                // as enabled.
                if (m_featureManager.HasFeature(pItem.Device, LightingEffects._id) && m_chromaLightingState != null)
                {
                    var enabled = (pItem.State == (uint)LedPowerState.PowerState.Off) ? (byte)(0) : (byte)(1);
                    m_chromaLightingState.SetState(enabled != 0, pItem.Device);
                }

                ISystemLightingIdleState stateManager = null;
                // The loop does not break, so the last match wins. A manager whose Id equals the
                // product id is preferred, and one with Id 0 is the fallback. For example, with
                // managers {0, 5}, product 5 selects manager 5 and product 7 selects manager 0.
                foreach (var state in m_pSystemLightingIdleStates)
                {
                    if (state.Id == pItem.Device.Product_ID)
                    {
                        stateManager = state;
                    }
                }

                if (stateManager == null)
                {
                    foreach (var state in m_pSystemLightingIdleStates)
                    {
                        if (state.Id == 0)
                        {
                            stateManager = state;
                        }
                    }
                }

                if (stateManager != null)
                {
                    // Powering off puts the device into idle (true), and any other state takes it
                    // out of idle.
                    fIdle = (pItem.State == (uint)LedPowerState.PowerState.Off) ? (true) : (false);
                    stateManager.SetIdleState(fIdle);
                }

                // update internal device brightness state
                if (pItem.State == (uint)LedPowerState.PowerState.Off)
                {
                    if (!LightingModule.Lighting_SetBrightness(instance.DeviceInst(), 0))
                    {
                        retValue = false;
                    }
                }
                else if (pItem.State == (uint)LedPowerState.PowerState.On)
                {
                    // The brightness resolver is chosen by the same rule as the idle manager: an
                    // exact product-id match first, then Id 0.
                    foreach (var resolver1 in m_ledBrightnessResolvers)
                    {
                        if (resolver1.Id == pItem.Device.Product_ID)
                        {
                            resolver = resolver1;
                        }
                    }
                    if (resolver == null)
                    {
                        foreach (var resolver1 in m_ledBrightnessResolvers)
                        {
                            if (resolver1.Id == 0)
                            {
                                resolver = resolver1;
                            }
                        }
                    }
                    if (resolver == null)
                    {
                        retValue = false;
                    }
                    else
                    {
                        var value = new LedBrightness();
                        value.Device = pItem.Device;
                        // If Get fails, nothing is written and the result stays true.
                        if (resolver.Get(ref value))
                        {
                            uint brightness = 0;
                            // A stored brightness state of Off writes 0 even when Brightness holds
                            // a value. For example, Brightness 80 with State Off writes 0.
                            if (value.State != (uint)LedBrightness.BrightnessState.Off)
                            {
                                brightness = value.Brightness;
                            }
                            if (!LightingModule.Lighting_SetBrightness(instance.DeviceInst(), brightness))
                            {
                                retValue = false;
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        public virtual bool Get(ref LedPowerState rpItem)
        {
            return false;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool fromUserCode)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private int m_id;
        private IFeatureManager m_featureManager;
        private IChromaLightingState m_chromaLightingState;
        private IEnumerable<IDataFeatureResolver<LedBrightness>> m_ledBrightnessResolvers;
        private IEnumerable<ISystemLightingIdleState> m_pSystemLightingIdleStates;

    }
    public class CLightingPackage : IPackage, IDisposable
    {
        public CLightingPackage()
        {
            // The module is initialized here, before the container resolves either resolver,
            // because the resolvers talk to the module.
            LightingModule.Feature_Init();
        }

        #region Implementation of IPackage

        public virtual void RegisterServices(Container container)
        {
            // One singleton registration is shared by both brightness collections, so a single
            // LightingResolver instance serves both LedBrightness and LedBrightnessRegion.
            var lightingResolver = Lifestyle.Singleton.CreateRegistration<LightingResolver>(container);

            container.AppendToCollection(typeof(IDeviceFeatureResolver<LedBrightness>), lightingResolver);
            container.AppendToCollection(typeof(IDeviceFeatureResolver<LedBrightnessRegion>), lightingResolver);

            // The container builds this singleton from its constructor dependencies when the
            // power-state collection is first resolved.
            container.AppendToCollection(typeof(IDeviceFeatureResolver<LedPowerState>), Lifestyle.Singleton.CreateRegistration<LightingStateResolver>(container));

        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool fromUserCode)
        {
            // Invoked by user code, hence can use any static member
            if (fromUserCode)
            {
                LightingModule.Feature_DeInit();
            }
        }

        public void Dispose()
        {
            // The module is de-initialized through Dispose(true), and finalization is then
            // suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
