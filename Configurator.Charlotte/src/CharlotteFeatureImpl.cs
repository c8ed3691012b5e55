using Common;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.GameManager;
using Common.Internal;
using Common.MappingsLib;
using Common.PowerSettingsHandlerLib;
using Common.ProfileLib;
using Common.BrisaRia.Accounts;
using Contract.DefaultMappingsLib;
using Contract.Feature.Mode;
using Contract.GamingModeLib;
using Contract.LedBrightnessLib;
using Contract.LedPowerSettingsLib;
using Contract.LedPowerStateLib;
using Contract.MappingsLib;
using Contract.MappingStateLib;
using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;
using Contract.System.ScreenRefreshRateLib;
using Contract.UISettingsLib;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Configurator.Charlotte
{
    /**
     * \class CharlotteFeatureImpl
     * \brief Device implementation for a Charlotte
     */
    public class CharlotteFeatureImpl
        : IConfiguratorImpl,
         IFeatureResolver<FeatureMode>,
         IFeatureResolver<UISettings>,
         IFeatureResolver<LedPowerState>,
         IFeatureResolver<DefaultMappings>,
         IProfileResolver,
         IFeatureResolver<Contract.Common.Profile>,
         IFeatureResolver<GamingMode>,
         IFeatureResolver<LedBrightness>,
         IFeatureResolver<LedPowerSettings>,
         IFeatureResolver<Contract.System.FunctionSwitchLib.FunctionSwitch>,
         IFeatureResolver<Contract.System.LightingLib.SystemLighting>,
         IFeatureResolver<Contract.System.PerformanceModeLib.PerformanceMode>,
         IFeatureResolver<Contract.System.ScreenRefreshRateLib.ScreenRefreshRate>,
         IMappingsResolver,
         IFeatureResolver<Contract.MappingsLib.Mappings>
    {
        /// <summary>
        /// Feature calls are routed either to _deviceImpl, which writes to the hardware, or to
        /// _dataImpl, which holds saved settings. Many features use both.
        /// </summary>
        private readonly ITextLogger _logger;
        private readonly DataCharlotteFeatureImpl _dataImpl;
        private readonly DeviceCharlotteFeatureImpl _deviceImpl;
        private readonly CharlotteProfileToDevice _p2d;
        private readonly IMappingsChecker _checker;
        private readonly IGameManager _gameManager;
        private readonly ISystemPowerManager _systemPowerManager;
        private readonly IFeatureManager _featureManager;
        private readonly IAccounts _accounts;
        private readonly IDisplayChangedCallback _displayChangedCallback;

        /**
         * \fn CharlotteFeatureImpl
         * \brief Constructor for a Charlotte Implementation
         * \param TextLogger
         * \param device implementation
         * \param data implementation
         * \param profile to device
         * \param mappings checker
         * \param game manager
         * \param system power manager
         * \param feature manager
         * \param accounts
         * \param display changed callback
         * \returns instance of the Charlotte implementation
         */
        public CharlotteFeatureImpl(
            ITextLogger logger,
            DeviceCharlotteFeatureImpl deviceImpl,
            DataCharlotteFeatureImpl dataImpl,
            CharlotteProfileToDevice p2d,
            IMappingsChecker checker, 
            IGameManager gameManager,
            ISystemPowerManager systemPowerManager,
            IFeatureManager featureManager,
            IAccounts accounts,
            IDisplayChangedCallback displayChangedCallback)
        {
            _logger = logger;
            _deviceImpl = deviceImpl;
            _dataImpl = dataImpl;
            _p2d = p2d;
            _checker = checker;
            _gameManager = gameManager;
            _systemPowerManager = systemPowerManager;
            _featureManager = featureManager;
            _accounts = accounts;
            _displayChangedCallback = displayChangedCallback;

            // Subscriptions are made in the constructor and never removed. This object is
            // registered as a singleton, so it keeps receiving events for the life of the
            // container.
            _checker.MappingsUpdatedEvent += _checker_MappingsUpdated;

            _gameManager.GameStartedEvent += _gameManager_GameStartedEvent;
            _gameManager.GameStoppedEvent += _gameManager_GameStoppedEvent;

            _systemPowerManager.PowerStatusUpdateEvent += _systemPowerResolver_PowerStatusUpdateEvent;
            _systemPowerManager.BatteryPercentageUpdateEvent += _systemPowerResolver_BatteryPercentageUpdateEvent;
            _systemPowerManager.BatteryLevelFeatureStatusEvent += _systemPowerManager_BatteryLevelFeatureStatusEvent;

            _accounts.LoginComplete += _accounts_LoginComplete;
            _accounts.PostLogoutComplete += _accounts_PostLogoutComplete;

            _displayChangedCallback.DisplayChangedEvent += _displayChangedCallback_DisplayChangedEvent;
        }

        /// <summary>
        /// When a game starts, any device whose saved gaming mode is PREVIOUS has gaming mode ON
        /// pushed to the hardware. Only the hardware is written; the saved PREVIOUS state is left
        /// unchanged, so the stop handler can still recognise it.
        /// </summary>
        private void _gameManager_GameStartedEvent()
        {
            // The running state is rechecked rather than trusted from the event. A null game
            // manager counts as not running.
            if (_gameManager?.IsGameRunning() ?? false)
            {
                foreach (Contract.Common.Device device in Configurator.Devices)
                {
                    GamingMode gamingMode = new GamingMode() { Device = device };
                    if (_dataImpl.Get(ref gamingMode))
                    {
                        if (gamingMode.State == GamingModeState.Previous)
                        {
                            gamingMode.State = GamingModeState.On;
                            if (!_deviceImpl.Set(gamingMode))
                            {
                                _logger.Error("Failed to set active gaming mode setting");
                            }
                        }
                    }
                    else
                    {
                        _logger.Error("Failed to get active gaming mode setting");
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the start handler. Saved PREVIOUS becomes OFF on the hardware, but only once
        /// no game is running any more.
        /// </summary>
        private void _gameManager_GameStoppedEvent()
        {
            // The comparison is with false, so a null game manager skips the handler, because null
            // is not equal to false.
            if (_gameManager?.IsGameRunning() == false)
            {
                foreach (Contract.Common.Device device in Configurator.Devices)
                {
                    GamingMode gamingMode = new GamingMode() { Device = device };

                    if (_dataImpl.Get(ref gamingMode))
                    {
                        if (gamingMode.State == GamingModeState.Previous)
                        {
                            gamingMode.State = GamingModeState.Off;

                            if (!_deviceImpl.Set(gamingMode))
                            {
                                _logger.Error("Failed to set active gaming mode setting");
                            }
                        }
                    }
                    else
                    {
                        _logger.Error("Failed to get active gaming mode setting");
                    }
                }
            }
        }

        /// <summary>
        /// Event to handle power status updates from system
        /// </summary>
        /// <param name="powerStatus">Contains the info of the power mode</param>
        private void _systemPowerResolver_PowerStatusUpdateEvent(PowerModes powerStatus)
        {
            // return if isn't logged in
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return;
            }

            // Only StatusChange is acted on; every other power mode is ignored.
            if (PowerModes.StatusChange == powerStatus)
            {
                foreach(Contract.Common.Device device in Configurator.Devices)
                {
                    // Only devices listing the feature id that CharlotteFeatureList adds first
                    // react to power changes. The same id gates the battery, battery-level and
                    // logout handlers.
                    if(_featureManager.HasFeature(device, Guid.Parse("95B9B10E-3D4C-4295-BF14-AFE3F8440A80")))
                    {
                        // The AC or battery state is read from the system at handling time, not
                        // taken from the event. Any line status other than Offline, including
                        // Unknown, is treated as AC. This means INVALID is never reached, and the
                        // check below always passes.
                        PowerLineStatus powerLineStatus = PowerLine();
                        PowerStatusEnum powerStatusEnum = PowerStatusEnum.Invalid;
                        if (PowerLineStatus.Offline == powerLineStatus)
                        {
                            powerStatusEnum = PowerStatusEnum.RunningOnBattery;
                        }
                        else
                        {
                            powerStatusEnum = PowerStatusEnum.OnPowerPluggedIn;
                        }
                        
                        if (powerStatusEnum != PowerStatusEnum.Invalid)
                        {
                            // The power source is handed to the device layer first, and the saved
                            // system lighting is re-applied afterwards. The lighting written to
                            // the hardware may depend on the power source, so the two steps must
                            // stay in this order.
                            if (_deviceImpl == null || !_deviceImpl.SetPowerStatusChanged(powerStatusEnum))
                            {
                                _logger.Error("PowerStatusUpdateEvent: Failed to set Power Status mode to device resolver.");
                            }
                            else
                            {
                                SystemLighting lighting = new SystemLighting() { Device = device };
                                if (_dataImpl.Get(ref lighting))
                                {
                                    if (!_deviceImpl.Set(lighting))
                                    {
                                        _logger.Error("PowerStatusUpdateEvent: Failed to set system lighting to device.");
                                    }
                                }
                                else
                                {
                                    _logger.Error("PowerStatusUpdateEvent: Failed to get system lighting from data.");
                                }
                            }
                        }
                        else
                        {
                            _logger.Error("PowerStatusUpdateEvent: Power Status is Invalid.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event to handle battery percentage updates from system
        /// </summary>
        /// <param name="percentage">percentage value</param>
        private void _systemPowerResolver_BatteryPercentageUpdateEvent(uint percentage)
        {
            // return if isn't logged in
            if (_accounts?.IsLoggedInUser(false) == false)
            {
                return;
            }

            // Same gating and order as the power handler: the device layer receives the battery
            // percentage before the saved lighting is re-applied.
            foreach (Contract.Common.Device device in Configurator.Devices)
            {
                if (_featureManager.HasFeature(device, Guid.Parse("95B9B10E-3D4C-4295-BF14-AFE3F8440A80")))
                {
                    if (_deviceImpl == null || !_deviceImpl.SetBatteryPercentageValue(percentage))
                    {
                        _logger.Error("BatteryPercentageUpdateEvent: Failed to set Battery Percentage to device resolver.");
                    }
                    else
                    {
                        SystemLighting lighting = new SystemLighting() { Device = device };
                        if (_dataImpl.Get(ref lighting))
                        {
                            if (!_deviceImpl.Set(lighting))
                            {
                                _logger.Error("BatteryPercentageUpdateEvent: Failed to set system lighting to device.");
                            }
                        }
                        else
                        {
                            _logger.Error("BatteryPercentageUpdateEvent: Failed to get system lighting from data.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The machine's power line; Unknown where the platform cannot tell (Mono implements no
        /// SystemInformation.PowerStatus and throws).
        /// </summary>
        private static PowerLineStatus PowerLine()
        {
            try { return SystemInformation.PowerStatus.PowerLineStatus; }
            catch (NotImplementedException) { return PowerLineStatus.Unknown; }
        }

        /// <summary>
        /// Answers whether battery-level lighting shutoff currently applies. That is true only if
        /// shutoff is enabled, the battery is at or below the saved threshold, and the laptop is
        /// unplugged. For example, with a threshold of 20, a reading of 20 on battery gives true,
        /// and a reading of 21 gives false.
        /// </summary>
        private bool _systemPowerManager_BatteryLevelFeatureStatusEvent()
        {
            bool powerStatus = false;

            foreach (Contract.Common.Device device in Configurator.Devices)
            {
                if (_featureManager.HasFeature(device, Guid.Parse("95B9B10E-3D4C-4295-BF14-AFE3F8440A80")))
                {
                    SystemLighting systemLighting = new SystemLighting() { Device = device };
                    if (_dataImpl.Get(ref systemLighting))
                    {
                        // If the device layer cannot report a value, the percentage stays at 0.
                        // Zero is at or below any threshold, so the result leans toward shutoff.
                        uint batteryPercent = 0;
                        if (_deviceImpl != null)
                        {
                            _deviceImpl.GetBatteryPercentageValue(ref batteryPercent);
                        }
                        else
                        {
                            _logger.Error("BatteryPercentageUpdateEvent: Failed to set Battery Percentage to device resolver.");
                            continue;
                        }

                        PowerLineStatus powerLineStatus = PowerLine();

                        powerStatus = systemLighting.TurnOffOnBatteryLevel.State && batteryPercent <= systemLighting.TurnOffOnBatteryLevel.Percentage
                            && powerLineStatus == PowerLineStatus.Offline;

                        // Only the first qualifying device whose saved lighting loads decides the
                        // result. Without one, the result is false.
                        break;
                    }
                }
            }

            return powerStatus;
        }

        /// <summary>
        /// Runs the device layer's fan-control check after each successful sign-in.
        /// </summary>
        private void _accounts_LoginComplete(LoginAccountsEventArgs args)
        {
            // When successfully login, check to apply generic/custom fan preset.
            if (_deviceImpl != null)
            {
                _deviceImpl.DoCheckSystemFanControl();
            }
        }

        /// <summary>
        /// After sign-out, the FN-key and media-key switches are written to the hardware as false
        /// for every gated device. Saved settings are not touched, so the signed-in user's choices
        /// survive.
        /// </summary>
        private void _accounts_PostLogoutComplete(LogoutAccountsEventArgs args)
        {
            foreach (Contract.Common.Device device in Configurator.Devices)
            {
                if (_featureManager.HasFeature(device, Guid.Parse("95B9B10E-3D4C-4295-BF14-AFE3F8440A80")))
                {
                    FunctionSwitch functionSwitch = new Contract.System.FunctionSwitchLib.FunctionSwitch() { Device = device };
                    functionSwitch.FNKeyState = false;
                    functionSwitch.MediaKeyState = false;
                    if (!_deviceImpl.Set(functionSwitch))
                    {
                        _logger.Error("PostLogoutComplete: Failed to set function switch to device.");
                    }
                }
            }
        }

        /**
         * \fn Configurator
         * \brief Property for a Charlotte Implementation
         * \return BaseConfigurator reference
         */
        public BaseConfigurator Configurator { get; set; }
        /// <summary>
        /// Forwards a display change to the UI under the handle of the device matching this
        /// keyboard's Product_ID. If no connected device matches, the change is not forwarded.
        /// </summary>
        private void _displayChangedCallback_DisplayChangedEvent(uint setting, uint width, uint height)
        {
            Contract.Common.Device device = Configurator.Devices.FirstOrDefault(d => d.Product_ID == Configurator.DeviceInstance.Product_ID);
            if (device == null)
            {
                return;
            }

            _logger.Debug("_displayChangedCallback_DisplayChangedEvent: Passing of the Display Setting to UI.");

            _displayChangedCallback?.DisplayChangedSR(device.Handle, setting, width, height);
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for FeatureMode
         * \param[in] Mode
         * \return Success/False
         */
        public bool Add(ref FeatureMode item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for FeatureMode
         * \param[in] Mode
         * \return Success/False
         */
        public bool Delete(FeatureMode item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for FeatureMode
         * \param[in] Mode
         * \return Success/False
         */
        public bool Get(ref FeatureMode item) => false;

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for FeatureMode
         * \param[in] Mode
         * \return Success/False
         */
        public bool Set(FeatureMode item)
        {
            // Handles a mode switch. DEVICE ensures a profile exists and pushes the active one.
            // DRIVER and FIRMWARE are written to the hardware. SLED is accepted silently, and any
            // other mode only logs a warning while still returning true.
            bool result = true;

            switch (item.Mode)
            {
                case Contract.Feature.Mode.Mode.DEVICE:
                    // If Count fails or _dataImpl is null, nothing is done, and DEVICE still
                    // returns true.
                    int profileCount = 0;
                    if (_dataImpl?.Count(item.Device, ref profileCount) == true)
                    {
                        // assign default profile
                        if (profileCount <= 0)
                        {
                            Contract.Common.Profile profile = new Contract.Common.Profile();
                            profile.Device = item.Device;

                            if (_dataImpl.Add(ref profile) && profile != null)
                            {
                                _logger.Info("Default profile added");
                                result = true;
                            }
                            else
                            {
                                _logger.Error("Failed to add default profile.");
                                result = false;
                            }
                        }

                        // make sure the active profile is set in the device
                        result = _p2d?.SetActiveProfileToDevice(item.Device) == true;
                        if (!result)
                        {
                            _logger.Error("Failed active profile to device.");
                        }
                    }

                    break;
                case Contract.Feature.Mode.Mode.DRIVER:    // fall through
                case Contract.Feature.Mode.Mode.FIRMWARE:
                    if (item.Mode.Equals(Mode.FIRMWARE))
                    {
                        _logger.Info($"Turning off GamingMode for device {item.Device.Product_ID}");
                        // Gaming mode is set on a clone of the device, so the item's own Device
                        // object is left unmodified.
                        GamingMode gamingMode = new GamingMode() { Device = item.Device.Clone() };
                        gamingMode.State = GamingModeState.Off;

                        if (_deviceImpl?.Set(gamingMode) != true)
                        {
                            _logger.Error($"Failed to set GamingMode {item} to device");
                        }
                    }

                    // The mode itself is written after gaming mode has been turned off. A failure
                    // here stops further processing of this item.
                    if (_deviceImpl?.Set(item) != true)
                    {
                        _logger.Error($"Failed to set FeatureMode {item} to device");
                        break;
                    }
                    _logger.Debug($"Device pid : {item.Device.Product_ID} now in {(item.Mode == Contract.Feature.Mode.Mode.DRIVER ? "driver" : "firmware")} mode");

                    break;
                case Contract.Feature.Mode.Mode.SLED: // Dont warn
                    break;
                default:
                    _logger.Warn($"Mode {item.Mode} unsupported by device.");
                    break;
            }

            return result;
        }
        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for UISettings
         * \param[in] HW Offset
         * \return Success/False
         */
        public bool Add(ref UISettings item) => _dataImpl != null && _dataImpl.Add(ref item);

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for UISettings
         * \param[in] HW Offset
         * \return Success/False
         */
        public bool Delete(UISettings item) => _dataImpl != null && _dataImpl.Delete(item);

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for UISettings
         * \param[in] HW Offset
         * \return Success/False
         */
        public bool Get(ref UISettings item) => _dataImpl != null && _dataImpl.Get(ref item);

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for UISettings
         * \param[in] HW Offset
         * \return Success/False
         */
        public bool Set(UISettings item) => _dataImpl != null && _dataImpl.Set(item);

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for LedPowerState
         * \param[in] LedPowerState
         * \return Success/False
         */
        public bool Add(ref LedPowerState item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for LedPowerState
         * \param[in] LedPowerState
         * \return Success/False
         */
        public bool Delete(LedPowerState item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for LedPowerState
         * \param[in] LedPowerState
         * \return Success/False
         */
        public bool Get(ref LedPowerState item) => false;

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for LedPowerState
         * \param[in] LedPowerState
         * \return Success/False
         */
        public bool Set(LedPowerState item) => _deviceImpl != null && _deviceImpl.Set(item);

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for DefaultMappings
         * \param[in] DefaultMappings
         * \return Success/False
         */
        public bool Add(ref DefaultMappings item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for DefaultMappings
         * \param[in] DefaultMappings
         * \return Success/False
         */
        public bool Delete(DefaultMappings item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for DefaultMappings
         * \param[in] DefaultMappings
         * \return Success/False
         */
        public bool Get(ref DefaultMappings item) => _dataImpl != null && _dataImpl.Get(ref item);

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for DefaultMappings
         * \param[in] DefaultMappings
         * \return Success/False
         */
        public bool Set(DefaultMappings item) => false;

        /**
         * \fn Count 
         * \brief Provide access to the Count feature interface for Profile
         * \param[in] count
         * \return Success/False
         */
        public bool Count(Contract.Common.Device device, ref int item) => _dataImpl != null && _dataImpl.Count(device, ref item);

        /**
         * \fn GetAt 
         * \brief Provide access to the GetAt feature interface for Profile
         * \param[in] index
         * \param[in,out] Profile
         * \return Success/False
         */
        public bool GetAt(int index, ref Contract.Common.Profile item) => _dataImpl != null && _dataImpl.GetAt(index, ref item);

        /**
         * \fn Rename 
         * \brief Provide access to the Rename feature interface for Profile
         * \param[in,out] Profile
         * \return Success/False
         */
        public bool Rename(Contract.Common.Profile item) => _dataImpl != null && _dataImpl.Rename(item);

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for Profile
         * \param[in] Profile
         * \return Success/False
         */
        public bool Add(ref Contract.Common.Profile item)
        {
            // Saves the profile, then re-pushes the active profile to the device. True is returned
            // if either step succeeds.
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Add(ref item);
            }

            if (_p2d != null)
            {
                flag = _p2d.SetActiveProfileToDevice(item.Device) || flag;
            }

            return flag;
        }

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for Profile
         * \param[in] Profile
         * \return Success/False
         */
        public bool Delete(Contract.Common.Profile item)
        {
            // Unlike Add and Set, the result of the active-profile push replaces the delete result
            // instead of being combined with it.
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Delete(item);
            }

            if (_p2d != null)
            {
                flag = _p2d.SetActiveProfileToDevice(item.Device);
            }

            return flag;
        }

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for Profile
         * \param[out] Profile
         * \return Success/False
         */
        public bool Get(ref Contract.Common.Profile item) => _dataImpl != null && _dataImpl.Get(ref item);

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for Profile
         * \param[in] Profile
         * \return Success/False
         */
        public bool Set(Contract.Common.Profile item)
        {
            // Same contract as Add: saved settings first, then the active-profile push, and
            // success if either succeeds.
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }

            if (_p2d != null)
            {
                flag = _p2d.SetActiveProfileToDevice(item.Device) || flag;
            }

            return flag;
        }

        /**
       * \fn Duplicate 
       * \brief Provide access to the Duplicate feature interface for Profile
       * \param[in] Profile
       * \return Success/False
       */
        public bool Duplicate(ref Contract.Common.Profile item)
        {
            // Duplicates in saved settings only. The active profile on the device is not
            // re-pushed.
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Duplicate(ref item);
            }

            return flag;
        }

        /**
        * \fn Import 
        * \brief Provide access to the Import feature interface for Profile
        * \param[in] Profile
        * \return Success/False
        */
        public bool Import(ref Contract.Common.Profile item) => _dataImpl != null && _dataImpl.Import(ref item);

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for GamingMode
         * \param[in] GamingMode
         * \return Success/False
         */
        public bool Add(ref GamingMode item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for GamingMode
         * \param[in] GamingMode
         * \return Success/False
         */
        public bool Delete(GamingMode item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for GamingMode
         * \param[out] GamingMode
         * \return Success/False
         */
        public bool Get(ref GamingMode item)
        {
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Get(ref item);
            }

            return flag;
        }

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for GamingMode
         * \param[in] GamingMode
         * \return Success/False
         */
        public bool Set(GamingMode item)
        {
            // Writes the hardware first and the saved settings second. When _dataImpl exists, the
            // returned value is that of the saved write alone. The same pattern holds for
            // LedBrightness, SystemLighting and PerformanceMode.
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }

            return flag;
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for LedBrightness
         * \param[in] LedBrightness
         * \return Success/False
         */
        public bool Add(ref Contract.LedBrightnessLib.LedBrightness item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for LedBrightness
         * \param[in] LedBrightness
         * \return Success/False
         */
        public bool Delete(Contract.LedBrightnessLib.LedBrightness item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for LedBrightness
         * \param[out] LedBrightness
         * \return Success/False
         */
        public bool Get(ref Contract.LedBrightnessLib.LedBrightness item)
        {
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Get(ref item);
            }

            return flag;
        }

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for LedBrightness
         * \param[in] LedBrightness
         * \return Success/False
         */
        public bool Set(Contract.LedBrightnessLib.LedBrightness item)
        {
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }
            return flag;
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for LedPowerSettings
         * \param[in] LedPowerSettings
         * \return Success/False
         */
        public bool Add(ref Contract.LedPowerSettingsLib.LedPowerSettings item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for LedPowerSettings
         * \param[in] LedPowerSettings
         * \return Success/False
         */
        public bool Delete(Contract.LedPowerSettingsLib.LedPowerSettings item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for LedPowerSettings
         * \param[out] LedPowerSettings
         * \return Success/False
         */
        public bool Get(ref Contract.LedPowerSettingsLib.LedPowerSettings item) => _dataImpl != null && _dataImpl.Get(ref item);

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for LedPowerSettings
         * \param[in] LedPowerSettings
         * \return Success/False
         */
        public bool Set(Contract.LedPowerSettingsLib.LedPowerSettings item) => _dataImpl != null && _dataImpl.Set(item);

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for Mappings
         * \param[in] Mappings
         * \return Success/False
         */
        public bool Add(ref Contract.MappingsLib.Mappings item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for Mappings
         * \param[in] Mappings
         * \return Success/False
         */
        public bool Delete(Contract.MappingsLib.Mappings item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for Mappings
         * \param[out] Mappings
         * \return Success/False
         */
        public bool Get(ref Contract.MappingsLib.Mappings item) => _dataImpl != null && _dataImpl.Get(ref item);

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for Mappings
         * \param[in] Mappings
         * \return Success/False
         */
        public bool Set(Contract.MappingsLib.Mappings item)
        {
            // Hardware first, then saved settings. Here the two results are combined, so success
            // on either side is enough.
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item) || flag;
            }

            return flag;
        }

        /**
         * \fn Set 
         * \brief Provide access to the Mapping State feature interface for Charlotte
         * \param[in] Mapping State
         * \return Success/False
         */
        public bool Set(MappingState item)
        {
            // Mapping state goes to the hardware only and is never saved.
            bool flag = false;
            if (_deviceImpl != null)
            {
                // Save to device
                flag = _deviceImpl.Set(item);
            }

            return flag;
        }

        /// <summary>
        /// Pushes changed mappings to the device. A zero handle means no specific device was given,
        /// and the lookup then falls back to matching this keyboard's Product_ID.
        /// </summary>
        private void _checker_MappingsUpdated(long handle)
        {
            Contract.Common.Device device = null;

            // if a handle is passed in, grab the device by its handle
            if (handle != 0)
            {
                device = Configurator.Devices.FirstOrDefault(d => d.Handle == handle);
            }

            // if we don't have a device at this point, search for it by pid
            if (device == null)
            {
                device = Configurator.Devices.FirstOrDefault(d => d.Product_ID == Configurator.DeviceInstance.Product_ID);
            }

            // push the mappings to the device
            if(device != null)
            {
                Contract.MappingsLib.Mappings mappings = new Contract.MappingsLib.Mappings();
                mappings.Device = device;

                mappings.Device = device;
                // The push happens only when the data layer reports a change with at least one
                // mapping, so an empty list never clears the hardware.
                if(_dataImpl.MappingsChanged(ref mappings) && mappings.MappingList.Count > 0)
                {
                    if (!_deviceImpl.Set(mappings))
                    {
                        _logger.Error("Failed to set updated mappings to device.");
                    }
                }
            }
        }

        /**
       * \fn Add 
       * \brief Provide access to the Add feature interface for FunctionSwitch
       * \param[in] FunctionSwitch
       * \return Success/False
       */
        public bool Add(ref Contract.System.FunctionSwitchLib.FunctionSwitch item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for FunctionSwitch
         * \param[in] FunctionSwitch
         * \return Success/False
         */
        public bool Delete(Contract.System.FunctionSwitchLib.FunctionSwitch item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for FunctionSwitch
         * \param[out] FunctionSwitch
         * \return Success/False
         */
        public bool Get(ref Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Get(ref item);
            }

            return flag;
        }

        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for FunctionSwitch
         * \param[in] FunctionSwitch
         * \return Success/False
         */
        public bool Set(Contract.System.FunctionSwitchLib.FunctionSwitch item)
        {
            // Writes the switch to hardware and saved settings, then re-sends the saved mappings.
            // The mappings push must come after the switch, because the switch state affects how
            // the keys behave. When mappings load, their push result replaces the earlier results.
            // This block dereferences _dataImpl and _deviceImpl without the null checks used
            // above.
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }

            //set mapping
            Contract.MappingsLib.Mappings mappings = new Contract.MappingsLib.Mappings() { Device = item.Device };
            if (_dataImpl.Get(ref mappings))
            {
                    flag = _deviceImpl.Set(mappings);
            }

            return flag;
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for SystemLighting
         * \param[in] SystemLighting
         * \return Success/False
         */
        public bool Add(ref Contract.System.LightingLib.SystemLighting item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for SystemLighting
         * \param[in] SystemLighting
         * \return Success/False
         */
        public bool Delete(Contract.System.LightingLib.SystemLighting item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for SystemLighting
         * \param[out] SystemLighting
         * \return Success/False
         */
        public bool Get(ref Contract.System.LightingLib.SystemLighting item)
        {
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Get(ref item);
            }

            return flag;
        }
        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for SystemLighting
         * \param[in] SystemLighting
         * \return Success/False
         */
        public bool Set(Contract.System.LightingLib.SystemLighting item)
        {
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }

            return flag;
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for Performance Mode
         * \param[in] Performance Mode
         * \return Success/False
         */
        public bool Add(ref Contract.System.PerformanceModeLib.PerformanceMode item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for Performance Mode
         * \param[in] Performance Mode
         * \return Success/False
         */
        public bool Delete(Contract.System.PerformanceModeLib.PerformanceMode item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for Performance Mode
         * \param[out] Performance Mode
         * \return Success/False
         */
        public bool Get(ref Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            bool flag = false;

            if (_dataImpl != null)
            {
                flag = _dataImpl.Get(ref item);
            }

            return flag;
        }
        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for Performance Mode
         * \param[in] Performance Mode
         * \return Success/False
         */
        public bool Set(Contract.System.PerformanceModeLib.PerformanceMode item)
        {
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            if (_dataImpl != null)
            {
                flag = _dataImpl.Set(item);
            }

            return flag;
        }

        /**
         * \fn Add 
         * \brief Provide access to the Add feature interface for Screen Frame Rate
         * \param[in] Screen Frame Rate
         * \return Success/False
         */
        public bool Add(ref Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item) => false;

        /**
         * \fn Delete 
         * \brief Provide access to the Delete feature interface for Screen Frame Rate
         * \param[in] Screen Frame Rate
         * \return Success/False
         */
        public bool Delete(Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item) => false;

        /**
         * \fn Get 
         * \brief Provide access to the Get feature interface for Screen Frame Rate
         * \param[out] Screen Frame Rate
         * \return Success/False
         */
        public bool Get(ref Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            // Refresh rate is read from and written to the hardware only. No saved copy is kept.
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Get(ref item);
            }

            return flag;
        }
        /**
         * \fn Set 
         * \brief Provide access to the Set feature interface for Screen Frame Rate
         * \param[in] Screen Frame Rate
         * \return Success/False
         */
        public bool Set(Contract.System.ScreenRefreshRateLib.ScreenRefreshRate item)
        {
            bool flag = false;

            if (_deviceImpl != null)
            {
                flag = _deviceImpl.Set(item);
            }

            return flag;
        }
    }
}
