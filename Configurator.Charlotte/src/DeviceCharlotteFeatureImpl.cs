/*
 * Routes configuration requests for one device to device-specific resolvers that are chosen once,
 * at construction. For each resolver collection, the constructor takes the resolver whose Id
 * equals the device's Product_ID, or else one with Id 0. For every dependency that ends up null it
 * logs an error instead of throwing. Each Set method checks its resolver again at call time,
 * forwards a non-null item and turns a resolver failure into a logged false. Add, Delete and most
 * Get overloads throw NotSupportedException. The screen refresh rate Get also waits for a display
 * setting that another component reports through the shared _displaySettingInfo object.
 */
using Common.Configurator;
using Common.Internal;
using Common.DeviceDetection;
using Common.GameManager;
using Common.PowerSettingsHandlerLib;
using System;
using System.Collections.Generic;
using Common.DeviceCallbacks;
using Common.MappingsLib;
using Common.DisplaySettingHandlerLib;
using Common.BrisaRia;
using System.Linq;
using System.Threading;

namespace Configurator.Charlotte
{
    /// <summary>
    /// Implements one feature-resolver interface per contract type, and callers reach the right
    /// Add, Delete, Get or Set overload through the static type of the item they pass.
    /// </summary>
    public class DeviceCharlotteFeatureImpl :
        IFeatureResolver<Contract.Feature.Mode.FeatureMode>,
        IFeatureResolver<Contract.LedPowerStateLib.LedPowerState>,
        IFeatureResolver<Contract.GamingModeLib.GamingMode>,
        IFeatureResolver<Contract.LedBrightnessLib.LedBrightness>,
        Common.MappingsLib.IMappingsResolver,
        IFeatureResolver<Contract.MappingsLib.Mappings>,
        IFeatureResolver<Contract.System.FunctionSwitchLib.FunctionSwitch>,
        IFeatureResolver<Contract.System.LightingLib.SystemLighting>,
        IFeatureResolver<Contract.System.PerformanceModeLib.PerformanceMode>,
        IFeatureResolver<Contract.System.ScreenRefreshRateLib.ScreenRefreshRate>
    {
        // Logger
        private readonly ITextLogger _logger;

        /// <summary>
        /// Receives the mapping list on every Set(Mappings) call with a non-null item;
        /// Set(Mappings) refuses to run while this is null, and Set(MappingState) never uses it.
        /// </summary>
        private readonly IMappingCallbackManager _cbManager;

        // Feature Mode
        private readonly IDeviceFeatureResolver<Contract.Feature.Mode.FeatureMode> _featureModeResolver;

        // Led Power State
        private readonly IDeviceFeatureResolver<Contract.LedPowerStateLib.LedPowerState> _ledPowerStateResolver;

        // Gaming Mode
        private readonly IDeviceFeatureResolver<Contract.GamingModeLib.GamingMode> _gamingModeResolver;

        // Led Brightness
        private readonly IDeviceFeatureResolver<Contract.LedBrightnessLib.LedBrightness> _ledBrightnessResolver;

        // System Lighting
        private readonly IDeviceFeatureResolver<Contract.System.LightingLib.SystemLighting> _systemLightingResolver;

        // Performance Mode
        private readonly IDeviceFeatureResolver<Contract.System.PerformanceModeLib.PerformanceMode> _performanceModeResolver;

        // Screen Refresh Rate
        private readonly IDeviceFeatureResolver<Contract.System.ScreenRefreshRateLib.ScreenRefreshRate> _screenRefreshRateResolver;

        // Mappings
        private readonly Common.MappingsLib.IDeviceMappingsResolver _mappingResolver;

        // Mappings Function Lock
        private readonly Common.MappingsLib.IDeviceMappingsFunctionLock _mappingFunctionLockResolver;

        /// <summary>
        /// Chosen from a collection by Product_ID like the feature resolvers, and used only by the
        /// power status and battery percentage methods.
        /// </summary>
        private readonly ISystemPowerResolver _systemPowerResolver;

        /// <summary>
        /// This and the next three dependencies are injected as single instances and stored without
        /// any Product_ID selection; a null value is only reported in the log.
        /// </summary>
        private readonly ISystemPerformanceResolver _systemPerformanceResolver;

        /// <summary>
        /// Notified by DoCheckSystemFanControl with a device handle and a flag saying whether fan
        /// control is forced automatic.
        /// </summary>
        private readonly IFanForcedAutoCallback _fanForcedAutoCallback;

        /// <summary>
        /// Used only by GetScreenSettings to read the screen setting type of a device.
        /// </summary>
        private readonly IDisplayChangedResolver _displayChangedResolver;

        /// <summary>
        /// Asked to start fetching the display setting in Get(ScreenRefreshRate); the result comes
        /// back through _displaySettingInfo, not as a return value.
        /// </summary>
        private readonly IGetDisplaySettingImpl _getDisplaySettingImpl;

        /// <summary>
        /// Shared handshake object: Get(ScreenRefreshRate) clears HasCompleted, waits for it to
        /// turn true and then reads setting, so setting has to be written before HasCompleted is
        /// raised.
        /// </summary>
        private readonly IDisplaySettingInfo _displaySettingInfo;

        /// <summary>
        /// Binds this instance to one device: each collection parameter is searched for that
        /// device's resolver, and the other parameters are stored as given.
        /// </summary>
        public DeviceCharlotteFeatureImpl(ITextLogger logger,
            CharlotteDeviceInstance device,
            IMappingCallbackManager cbManager,
            IEnumerable<IDeviceFeatureResolver<Contract.Feature.Mode.FeatureMode>> featureModeResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.LedPowerStateLib.LedPowerState>> ledPowerStatesResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.GamingModeLib.GamingMode>> gamingModeResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.LedBrightnessLib.LedBrightness>> ledBrightnessResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.System.LightingLib.SystemLighting>> systemLightingResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.System.PerformanceModeLib.PerformanceMode>> performanceModeResolvers,
            IEnumerable<IDeviceFeatureResolver<Contract.System.ScreenRefreshRateLib.ScreenRefreshRate>> screenRefreshRateResolvers,
            IEnumerable<Common.MappingsLib.IDeviceMappingsResolver> mappingResolvers,
            IEnumerable<Common.MappingsLib.IDeviceMappingsFunctionLock> mappingFunctionLockResolvers,
            IEnumerable<ISystemPowerResolver> systemPowerResolvers,
            ISystemPerformanceResolver systemPerformanceResolver,
            IFanForcedAutoCallback fanForcedAutoCallback,
            IDisplayChangedResolver displayChangedResolver,
            IGetDisplaySettingImpl getDisplaySettingImpl,
            IDisplaySettingInfo displaySettingInfo)
        {
            // Each collection below is resolved the same way: the first resolver whose Id equals
            // device.Product_ID wins, otherwise the first with Id 0 serves as a generic fallback,
            // otherwise the field stays null. For example, with resolvers of Ids 0 and 5,
            // Product_ID 5 picks Id 5, Product_ID 7 falls back to Id 0, and a collection holding
            // only Id 5 leaves Product_ID 7 with null. A collection is enumerated a second time
            // when no Id matches the product.
            _logger = logger;

            // Register callbacks
            _cbManager = cbManager;

            // Register Feature Mode functionality
            _featureModeResolver = featureModeResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                featureModeResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Led Power State functionality
            _ledPowerStateResolver = ledPowerStatesResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                ledPowerStatesResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Gaming Mode functionality
            _gamingModeResolver = gamingModeResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                gamingModeResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Led Brightness Level functionality
            _ledBrightnessResolver = ledBrightnessResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                ledBrightnessResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Mappings
            _mappingResolver = mappingResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                mappingResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Mappings Function Lock
            _mappingFunctionLockResolver = mappingFunctionLockResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                mappingFunctionLockResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register System Lighting Value
            _systemLightingResolver = systemLightingResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                systemLightingResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Performance Mode
            _performanceModeResolver = performanceModeResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                performanceModeResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register Screen Refresh Rate
            _screenRefreshRateResolver = screenRefreshRateResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                screenRefreshRateResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register System Power
            _systemPowerResolver = systemPowerResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                systemPowerResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // Register System Performance
            _systemPerformanceResolver = systemPerformanceResolver;

            // Register Fan Forced Auto
            _fanForcedAutoCallback = fanForcedAutoCallback;

            // Register Displaying Changed
            _displayChangedResolver = displayChangedResolver;

            // Stored as given and allowed to be null: Get(ScreenRefreshRate) calls it through a
            // null-conditional operator.
            _getDisplaySettingImpl = getDisplaySettingImpl;

            _displaySettingInfo = displaySettingInfo;

            // These checks only log and construction continues, so features that have a resolver
            // keep working while each missing one fails per call with false.
            if (_featureModeResolver == null)
            {
                logger.Error("Device feature mode resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_ledPowerStateResolver == null)
            {
                logger.Error("Device led power state resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_gamingModeResolver == null)
            {
                logger.Error("Device gaming mode resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_ledBrightnessResolver == null)
            {
                logger.Error("Device led brightness resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_mappingResolver == null)
            {
                logger.Error("Device mappings resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_mappingFunctionLockResolver == null)
            {
                logger.Error("Device function lock resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_systemLightingResolver == null)
            {
                logger.Error("Device system lighting resolver unavailable for device {0}.", device.Product_ID);
            }

            // Without a performance mode resolver, DoCheckSystemFanControl cannot obtain a device,
            // so the fan callback is never called and that method returns false.
            if (_performanceModeResolver == null)
            {
                logger.Error("Device performance mode resolver unavailable for device {0}.", device.Product_ID);
            }

            // Get and Set of the screen refresh rate, and GetScreenSettings, all return false
            // while this is null.
            if (_screenRefreshRateResolver == null)
            {
                logger.Error("Device screen refresh rate resolver unavailable for device {0}.", device.Product_ID);
            }

            // This resolver serves SetPowerStatusChanged, SetBatteryPercentageValue and
            // GetBatteryPercentageValue, so all three return false while it is null.
            if (_systemPowerResolver == null)
            {
                logger.Error("Device system power resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_systemPerformanceResolver == null)
            {
                logger.Error("Device system performance resolver unavailable for device {0}.", device.Product_ID);
            }

            if (_fanForcedAutoCallback == null)
            {
                logger.Error("Device fan forced auto callback unavailable for device {0}.", device.Product_ID);
            }

            if (_displayChangedResolver == null)
            {
                logger.Error("Device display changed resolver unavailable for device {0}.", device.Product_ID);
            }

            // A missing implementation does not make Get(ScreenRefreshRate) fail early: no request
            // is sent, and the wait then depends on HasCompleted being set elsewhere or on the
            // timeout.
            if (_getDisplaySettingImpl == null)
            {
                logger.Error("Device get display setting implementation unavailable for device {0}.", device.Product_ID);
            }

            // Without this object Get(ScreenRefreshRate) returns false at once, even when the
            // refresh rate resolver exists.
            if( _displaySettingInfo == null)
            {
                logger.Error("Device display setting info unavailable for device {0}.", device.Product_ID);
            }
        }

        //-------------------------------------------------------
        // Feature Mode
        //-------------------------------------------------------
        public bool Add(ref Contract.Feature.Mode.FeatureMode item)
        {
            // Every feature in this class supports only Set, except the screen refresh rate, which
            // also supports Get; the other members throw NotSupportedException instead of
            // returning false, so callers must not rely on a boolean result from them.
            throw new NotSupportedException();
        }

        public bool Delete(Contract.Feature.Mode.FeatureMode item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.Feature.Mode.FeatureMode item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A null item is a no-op that returns true as long as the resolver exists. False comes
        /// only from a missing resolver or from a resolver Set that reports failure, and both cases
        /// are logged.
        /// </summary>
        public bool Set(Contract.Feature.Mode.FeatureMode item)
        {
            if (_featureModeResolver != null)
            {
                // The null test short-circuits, so the resolver is never called with a null item.
                if (item != null && (_featureModeResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _featureModeResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _featureModeResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Led Power State
        //-------------------------------------------------------
        public bool Add(ref Contract.LedPowerStateLib.LedPowerState item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.LedPowerStateLib.LedPowerState item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.LedPowerStateLib.LedPowerState item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Follows the same rules as the feature mode Set: a null item yields true, and a missing
        /// resolver or a failed resolver Set yields a logged false.
        /// </summary>
        public bool Set(Contract.LedPowerStateLib.LedPowerState item)
        {
            if (_ledPowerStateResolver != null)
            {
                if (item != null && (_ledPowerStateResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _ledPowerState: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _ledPowerState is null");
            return false;
        }

        //-------------------------------------------------------
        // Gaming Mode
        //-------------------------------------------------------
        public bool Add(ref Contract.GamingModeLib.GamingMode item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.GamingModeLib.GamingMode item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.GamingModeLib.GamingMode item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same contract as the other Set methods; the gaming mode item is handed to the resolver
        /// unchanged.
        /// </summary>
        public bool Set(Contract.GamingModeLib.GamingMode item)
        {
            if (_gamingModeResolver != null)
            {
                if (item != null && (_gamingModeResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _gamingModeResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _gamingModeResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Led Brightness
        //-------------------------------------------------------
        public bool Add(ref Contract.LedBrightnessLib.LedBrightness item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.LedBrightnessLib.LedBrightness item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.LedBrightnessLib.LedBrightness item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same contract as the other Set methods; the brightness item is passed through without
        /// any range check here.
        /// </summary>
        public bool Set(Contract.LedBrightnessLib.LedBrightness item)
        {
            if (_ledBrightnessResolver != null)
            {
                if (item != null && (_ledBrightnessResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _ledBrightnessResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _ledBrightnessResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Mappings
        //-------------------------------------------------------
        public bool Add(ref Contract.MappingsLib.Mappings item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.MappingsLib.Mappings item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.MappingsLib.Mappings item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Needs both the mappings resolver and the callback manager; if either is missing, nothing
        /// is registered and false is returned.
        /// </summary>
        public bool Set(Contract.MappingsLib.Mappings item)
        {
            if (_mappingResolver != null && _cbManager != null)
            {
                if (item != null)
                {
                    // Registration happens before the device is updated, so the callback manager
                    // already holds the new mapping list even when the resolver Set below fails.
                    _cbManager.Register(item.MappingList);
                }

                if (item != null && (_mappingResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _mappingResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _mappingResolver is null");
            return false;
        }

        /// <summary>
        /// Sends a mapping state through the same mappings resolver as Set(Mappings) but, unlike
        /// it, neither needs nor touches the callback manager; a null item again returns true.
        /// </summary>
        public bool Set(Contract.MappingStateLib.MappingState item)
        {
            if (_mappingResolver != null)
            {
                if (item != null && (_mappingResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using data _mappingResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("data _mappingResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Function Lock
        //-------------------------------------------------------
        public bool Add(ref Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The function switch is applied as a function lock: only the item's Device and FNKeyState
        /// are passed on, so no other field of the item has an effect here.
        /// </summary>
        public bool Set(Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            if (_mappingFunctionLockResolver != null)
            {
                if (item != null && (_mappingFunctionLockResolver.SetFunctionLock(item.Device, item.FNKeyState) == false))
                {
                    _logger.Error($"Failed to set using device _mappingFunctionLockResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _mappingFunctionLockResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // System Lighting
        //-------------------------------------------------------
        public bool Add(ref Contract.System.LightingLib.SystemLighting item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.System.LightingLib.SystemLighting item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.System.LightingLib.SystemLighting item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same contract as the other Set methods, using the lighting resolver picked for this
        /// product or the Id 0 fallback.
        /// </summary>
        public bool Set(Contract.System.LightingLib.SystemLighting item)
        {
            if (_systemLightingResolver != null)
            {
                if (item != null && (_systemLightingResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _systemLightingResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _systemLightingResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Performance Mode
        //-------------------------------------------------------
        public bool Add(ref Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            throw new NotSupportedException();
        }

        public bool Get(ref Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same contract as the other Set methods; DoCheckSystemFanControl reads back through this
        /// same resolver's Get.
        /// </summary>
        public bool Set(Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            if (_performanceModeResolver != null)
            {
                if (item != null && (_performanceModeResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _performanceModeResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _performanceModeResolver is null");
            return false;
        }

        //-------------------------------------------------------
        // Screen Refresh Rate
        //-------------------------------------------------------
        public bool Add(ref Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            throw new NotSupportedException();
        }

        public bool Delete(Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The only supported Get. It needs both the resolver and _displaySettingInfo: the resolver
        /// fills item first, then the display setting is requested and copied into
        /// item.DisplaySetting.
        /// </summary>
        public bool Get(ref Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            if (_screenRefreshRateResolver != null && _displaySettingInfo != null)
            {
                // Unlike the Set methods, a null item counts as a failure here, because the result
                // is written into it.
                if (item == null || _screenRefreshRateResolver.Get(ref item) == false)
                {
                    _logger.Error($"Failed to get using device _screenRefreshRateResolver: {item}");
                    return false;
                }
                // Cleared before the request so that a completion flag left from an earlier call
                // cannot end the wait below at once.
                _displaySettingInfo.HasCompleted = false;
                _getDisplaySettingImpl?.GetDisplaySetting();
                // SpinUntil polls the flag on the calling thread for at most 500 milliseconds. On
                // timeout it returns false, and item keeps what the resolver wrote, but the method
                // reports failure.
                if (SpinWait.SpinUntil(() => _displaySettingInfo.HasCompleted, 500))
                {
                    // Reached only when the flag turned true within the timeout; the value copied
                    // is whatever the display component stored in setting.
                    item.DisplaySetting = _displaySettingInfo.setting;
                }
                else
                {
                    _logger.Error($"Failed to get display setting from _displaySettingInfo.");
                    return false;
                }
                return true;
            }
            _logger.Error("device _screenRefreshRateResolver is null");
            return false;
        }

        /// <summary>
        /// Setting the refresh rate goes only through the resolver and, unlike Get, does not use
        /// the display setting handshake; a null item returns true.
        /// </summary>
        public bool Set(Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            if (_screenRefreshRateResolver != null)
            {
                // do set
                if (item != null && (_screenRefreshRateResolver.Set(item) == false))
                {
                    _logger.Error($"Failed to set using device _screenRefreshRateResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error("device _screenRefreshRateResolver is null");
            return false;
        }

        // System Power Status Changed Callback
        public bool SetPowerStatusChanged(Common.PowerSettingsHandlerLib.PowerStatusEnum powerStatus)
        {
            // The guard tests _systemPowerResolver, which the call itself goes to. It is chosen
            // independently of _systemLightingResolver in the constructor.
            if (_systemPowerResolver != null)
            {
                // A false from the power resolver is logged and passed back to the caller
                // unchanged.
                if (!_systemPowerResolver.SetPowerStatusChanged(powerStatus))
                {
                    _logger.Error("Failed to set power status to _systemLightingResolver");
                    return false;
                }

                return true;
            }
            _logger.Error("_systemPowerResolver is null");
            return false;
        }

        // System Battery percentage
        public bool SetBatteryPercentageValue(uint percentage)
        {
            // Same guard as the power status method; the percentage is forwarded with no range
            // check here, so any uint value reaches the resolver.
            if (_systemPowerResolver != null)
            {
                if (!_systemPowerResolver.SetBatteryPercentageValue(percentage))
                {
                    _logger.Error($"Failed to set battery percentage to _systemLightingResolver");
                    return false;
                }

                return true;
            }
            _logger.Error("_systemPowerResolver is null");
            return false;
        }

        /// <summary>
        /// Returns true whenever the resolver exists, because the resolver hands back the value
        /// itself rather than a success flag; when it is missing, percentage keeps the caller's
        /// value.
        /// </summary>
        public bool GetBatteryPercentageValue(ref uint percentage)
        {
            if (_systemPowerResolver != null)
            {
                percentage = _systemPowerResolver.GetBatteryPercentageValue();
                return true; ;
            }
            _logger.Error("_systemPowerResolver is null");
            return false;
        }

        /// <summary>
        /// Takes the device from the current performance mode, asks the system performance resolver
        /// for that device's fan control type and tells the fan callback whether it is forced
        /// automatic. The return value is only the result of GetFanControlType, so a missing
        /// resolver or a failed performance mode Get gives false.
        /// </summary>
        public bool DoCheckSystemFanControl()
        {
            bool bSuccess = false;
            if (_systemPerformanceResolver != null)
            {
                if (_performanceModeResolver != null)
                {
                    // A fresh item is passed by ref, and only item.Device is used after the Get.
                    Contract.System.PerformanceModeLib.PerformanceMode item = new Contract.System.PerformanceModeLib.PerformanceMode();
                    // If this Get fails, nothing is logged, the callback is not called and the
                    // method returns false.
                    if (_performanceModeResolver.Get(ref item))
                    {
                        byte rType = 0;
                        bool bforceAuto = false;
                        bSuccess = _systemPerformanceResolver.GetFanControlType(item.Device, ref rType);
                        // 2 is the only value treated as forced automatic; any other value,
                        // including the 0 left in place when GetFanControlType fails, reports
                        // false to the callback.
                        if (rType == 2)
                        {
                            bforceAuto = true;
                            _logger.Debug(string.Format("Fan control type is set to: Auto Force."));
                        }
                        else
                        {
                            _logger.Debug(string.Format("Fan control type is set to: NOT Auto Force."));
                        }

                        // The callback fires even when GetFanControlType returned false, so in
                        // that case it receives false for the device's handle.
                        if (_fanForcedAutoCallback != null)
                        {
                            _fanForcedAutoCallback.FanForcedAutoChangedSR(item.Device.Handle, bforceAuto); // sr
                        }
                        else
                        {
                            _logger.Error("_fanForcedAutoCallback is null");
                        }
                    }
                }
                else
                {
                    _logger.Error("_performanceModeResolver is null.");
                }
            }
            else
            {
                _logger.Error("_performanceModeResolver is null.");
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes rType and returns true only when the display changed resolver reports a non-zero
        /// type; on any failure rType keeps the caller's value. _screenRefreshRateResolver must be
        /// present, but it is not called.
        /// </summary>
        public bool GetScreenSettings(Contract.Common.Device device, ref byte rType)
        {
            bool bSuccess = false;
            // If either resolver is missing, the method returns false without logging.
            if (_displayChangedResolver != null && _screenRefreshRateResolver != null)
            {
                byte type = 0;
                if (_displayChangedResolver.GetScreenSettingType(device, ref type))
                {
                    // 0 is treated as unknown and reported as failure, even though the query
                    // itself succeeded.
                    if (type == 0)
                    {
                        _logger.Error("Screen Setting is UNKNOWN.");
                        bSuccess = false;
                    }
                    else
                    {
                        rType = type;
                        bSuccess = true;
                        _logger.Debug(string.Format("Get Screen Setting Success - Type: {0}", rType));
                    }
                }
                else
                {
                    bSuccess = false;
                    _logger.Error("Get Screen Setting Fail.");
                }
            }
            return bSuccess;
        }
    }
}
