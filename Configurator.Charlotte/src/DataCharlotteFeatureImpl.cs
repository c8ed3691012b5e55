/*
 * Routes each configuration feature of a device (default mappings, UI settings, profiles, gaming
 * mode, LED brightness, LED power settings, mappings, function switch, system lighting and
 * performance mode) to one data resolver. The constructor picks that resolver once, matching the
 * device's Product_ID and falling back to the resolver whose Id is 0. Most methods check that
 * their resolver exists, forward the call, log failures through the shared logger and return a
 * bool. A missing resolver makes every call for that feature log and return false. Adding,
 * importing, renaming or duplicating a profile also creates or rewrites the gaming mode, LED
 * brightness, LED power settings and mappings records tied to it. Reading mappings also loads the
 * device's default mappings and runs both through the mappings checker, saving the list the
 * checker hands back when the check fails.
 */
using System.Collections.Generic;
using System.Linq;
using Contract.DefaultMappingsLib;
using Contract.Common;
using Contract.GamingModeLib;
using Common.Internal;
using Contract.LedBrightnessLib;
using Contract.LedPowerSettingsLib;
using Common.MappingsLib;
using Contract.MappingsLib;
using Common.ProfileLib;
using Contract.System.FunctionSwitchLib;
using Contract.System.LightingLib;
using Contract.System.PerformanceModeLib;
using Contract.UISettingsLib;

namespace Configurator.Charlotte
{
    public partial class DataCharlotteFeatureImpl : IFeatureResolver<DefaultMappings>, IFeatureResolver<UISettings>,
        IProfileResolver, IFeatureResolver<Profile>, IFeatureResolver<GamingMode>,
        IFeatureResolver<LedBrightness>, IFeatureResolver<LedPowerSettings>,
        IMappingsResolver, IFeatureResolver<Mappings>,
        IFeatureResolver<FunctionSwitch>, IFeatureResolver<SystemLighting>, IFeatureResolver<PerformanceMode>
    {
        /// <summary>
        /// Receives every error line written by this class, both for resolvers that were never
        /// chosen and for most resolver calls that return false.
        /// </summary>
        private readonly ITextLogger _logger;
        /// <summary>
        /// Only Get(ref Mappings) and MappingsChanged use the checker. If it is null, those two
        /// methods log and return false even when both mapping resolvers exist.
        /// </summary>
        private readonly IMappingsChecker _checker;
        /// <summary>
        /// Besides its own region, this resolver is required by Get(ref Mappings) and
        /// MappingsChanged. They read the device's default mappings from it as the reference list
        /// for validation.
        /// </summary>
        private readonly IDataFeatureResolver<DefaultMappings> _defaultMappingsResolver;
        private readonly IDataFeatureResolver<UISettings> _uiSettingsResolver;
        /// <summary>
        /// If this is null, profile calls fail, and so does the fan-out that keeps the per-profile
        /// gaming mode, LED and mappings records in step with the profile.
        /// </summary>
        private readonly IDataProfileResolver _profileResolver;
        private readonly IDataFeatureResolver<GamingMode> _gamingModeResolver;
        private readonly IDataFeatureResolver<LedBrightness> _ledBrightnessResolver;
        private readonly IDataFeatureResolver<LedPowerSettings> _ledPowerSettingsResolver;
        /// <summary>
        /// Serves both Mappings and MappingState writes, through separate Set overloads.
        /// </summary>
        private readonly IDataMappingsResolver _mappingResolver;
        private readonly IDataFeatureResolver<FunctionSwitch> _functionSwitchResolver;

        private readonly IDataFeatureResolver<SystemLighting> _systemLightingResolver;

        private readonly IDataFeatureResolver<PerformanceMode> _performanceModeResolver;

        /// <summary>
        /// Picks one resolver per feature from each injected sequence. The resolver whose Id equals
        /// device.Product_ID wins; otherwise the one with Id 0 is used; if several match,
        /// FirstOrDefault keeps the first in sequence order. Example: with resolvers of Id 0 and Id
        /// 5 and Product_ID 5, the Id 5 resolver is stored. With Product_ID 7 the Id 0 resolver is
        /// stored. With only Id 5 present and Product_ID 7, the field stays null. The device itself
        /// is not kept.
        /// </summary>
        public DataCharlotteFeatureImpl(ITextLogger logger, CharlotteDeviceInstance device, 
            IMappingsChecker checker,
            IEnumerable<IDataFeatureResolver<DefaultMappings>> defaultMappingsResolvers,
            IEnumerable<IDataFeatureResolver<UISettings>> uiSettingsResolvers,
            IEnumerable<IDataProfileResolver> profileResolvers,
            IEnumerable<IDataFeatureResolver<GamingMode>> gamingModeResolvers,
            IEnumerable<IDataFeatureResolver<LedBrightness>> ledBrightnessResolvers,
            IEnumerable<IDataFeatureResolver<LedPowerSettings>> ledPowerSettingsResolvers,
            IEnumerable<IDataFeatureResolver<FunctionSwitch>> functionSwitchResolvers,
            IEnumerable<IDataFeatureResolver<SystemLighting>> systemLightingResolvers,
            IEnumerable<IDataFeatureResolver<PerformanceMode>> performanceModeResolvers, 
            IEnumerable<IDataMappingsResolver> mappingResolvers)
        {
            _logger = logger;
            _checker = checker;

            // The ?? falls back only when no resolver carries the exact Product_ID, so each
            // sequence may be enumerated twice.
            _defaultMappingsResolver = defaultMappingsResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                defaultMappingsResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _uiSettingsResolver = uiSettingsResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                uiSettingsResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _profileResolver = profileResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _gamingModeResolver = gamingModeResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                gamingModeResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _ledBrightnessResolver = ledBrightnessResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                ledBrightnessResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _ledPowerSettingsResolver = ledPowerSettingsResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                 ledPowerSettingsResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _mappingResolver = mappingResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                mappingResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _functionSwitchResolver = functionSwitchResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                functionSwitchResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _systemLightingResolver = systemLightingResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                systemLightingResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _performanceModeResolver = performanceModeResolvers.FirstOrDefault(resolver => resolver.Id == device.Product_ID) ??
                                performanceModeResolvers.FirstOrDefault(resolver => resolver.Id == 0);

            // A missing resolver does not stop construction. It is only logged here, and each
            // later call for that feature logs again and returns false.
            if (_defaultMappingsResolver == null) logger.Error("Data default mappings resolver unavailable.");
            if (_uiSettingsResolver == null) logger.Error("Data uiSettings resolver unavailable.");
            if (_profileResolver == null) logger.Error("Data profile resolver unavailable.");
            if (_gamingModeResolver == null) logger.Error("Data gamimg mode resolver unavailable.");
            if (_ledBrightnessResolver == null) logger.Error("Data led brightness resolver unavailable.");
            if (_ledPowerSettingsResolver == null) logger.Error("Data led power settings resolver unavailable.");
            if (_mappingResolver == null) logger.Error("Data mappings resolver unavailable.");
            if (_functionSwitchResolver == null) logger.Error("Data function switch resolver unavailable.");
            if (_systemLightingResolver == null) logger.Error("Data system lighting resolver unavailable.");
            if (_performanceModeResolver == null) logger.Error("Data performance mode resolver unavailable.");
        }

        #region DefaultMappings

        /// <summary>
        /// The resolver receives item by ref and may replace it, so the caller sees whatever the
        /// resolver leaves there. Returns the resolver's result, or false with an error when no
        /// resolver was chosen.
        /// </summary>
        public bool Add(ref DefaultMappings item)
        {
            if (_defaultMappingsResolver != null)
            {
                if (!_defaultMappingsResolver.Add(ref item))
                {
                    _logger.Error("Failed to add using data _defaultMappingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _defaultMappingsResolver is null");
            return false;
        }

        /// <summary>
        /// A null item skips the resolver call and counts as success. Only a non-null item whose
        /// delete fails returns false.
        /// </summary>
        public bool Delete(DefaultMappings item)
        {
            if (_defaultMappingsResolver != null)
            {
                if (item != null && !_defaultMappingsResolver.Delete(item))
                {
                    _logger.Error("Failed to delete using data _defaultMappingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _defaultMappingsResolver is null");
            return false;
        }

        /// <summary>
        /// On success, item holds what the resolver read; on failure its contents are whatever the
        /// resolver left behind.
        /// </summary>
        public bool Get(ref DefaultMappings item)
        {
            if (_defaultMappingsResolver != null)
            {
                if (!_defaultMappingsResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _defaultMappingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _defaultMappingsResolver is null");
            return false;
        }

        /// <summary>
        /// Same null rule as Delete: a null item returns true without writing anything.
        /// </summary>
        public bool Set(DefaultMappings item)
        {
            if (_defaultMappingsResolver != null)
            {
                if (item != null && !_defaultMappingsResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _defaultMappingsResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _defaultMappingsResolver is null");
            return false;
        }
        #endregion

        #region UISettings

        /// <summary>
        /// UISettings calls return the resolver's result as it is. A failed call returns false
        /// without an error line, unlike the other regions; only a missing resolver is logged.
        /// </summary>
        public bool Add(ref UISettings item)
        {
            if (_uiSettingsResolver != null)
            {
                return _uiSettingsResolver.Add(ref item);
            }
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        /// <summary>
        /// Unlike the other Delete and Set methods, a null item is passed to the resolver instead
        /// of being skipped.
        /// </summary>
        public bool Delete(UISettings item)
        {
            if (_uiSettingsResolver != null)
            {
                return _uiSettingsResolver.Delete(item);
            }
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        public bool Get(ref UISettings item)
        {
            if (_uiSettingsResolver != null)
            {
                return _uiSettingsResolver.Get(ref item);
            }
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }

        public bool Set(UISettings item)
        {
            if (_uiSettingsResolver != null)
            {
                return _uiSettingsResolver.Set(item);
            }
            _logger.Error("_uiSettingsResolver is null");
            return false;
        }
        #endregion

        #region Profile

        /// <summary>
        /// The device is passed through unchanged, and the count comes back only through ref item.
        /// Callers should check the bool before using the number.
        /// </summary>
        public bool Count(Contract.Common.Device device, ref int item)
        {
            if (_profileResolver != null)
            {
                if (!_profileResolver.Count(device, ref item))
                {
                    _logger.Error("Failed to get count using data _profileResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// index goes to the resolver unchecked. Delete(Profile) calls this with 0 to pick a
        /// profile after a delete.
        /// </summary>
        public bool GetAt(int index, ref Profile item)
        {
            if (_profileResolver != null)
            {
                if (!_profileResolver.GetAt(index, ref item))
                {
                    _logger.Error("Failed to getAt using data _profileResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Renames a profile and its four dependent records. Each record is read with the profile
        /// as key, given the new name, then written back. The results of these Get and Set calls
        /// are ignored, so a failure there is logged only by the inner method and does not stop the
        /// rename. The return value reflects only the profile resolver's own Rename, which runs
        /// last. Requires both a non-null item and a chosen profile resolver.
        /// </summary>
        public bool Rename(Profile item)
        {
            if (item != null && _profileResolver != null)
            {
                var gamingMode = new GamingMode {Profile = item};
                Get(ref gamingMode);
                // The name is set on whatever Profile the record holds after Get, which may be the
                // resolver's stored copy rather than item, so the saved record carries the new
                // name either way.
                gamingMode.Profile.Name = item.Name;
                Set(gamingMode);

                var ledBrightness = new LedBrightness { Profile = item };
                Get(ref ledBrightness);
                ledBrightness.Profile.Name = item.Name;
                Set(ledBrightness);

                var ledPowerSettingsn = new LedPowerSettings { Profile = item };
                Get(ref ledPowerSettingsn);
                ledPowerSettingsn.Profile.Name = item.Name;
                Set(ledPowerSettingsn);

                var mappingList = new Mappings { Profile = item };
                Get(ref mappingList);
                mappingList.Profile.Name = item.Name;
                Set(mappingList);

                // Runs after the dependent records are rewritten. If it fails, those records
                // already carry the new name while the profile keeps its old one.
                if (!_profileResolver.Rename(item))
                {
                    _logger.Error($"Failed to rename using data _profileResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Creates the profile first. Only if that succeeds is a gaming mode, LED brightness, LED
        /// power settings and mappings record created, each holding just the profile. Their Add
        /// results are ignored, so the method returns true once the profile itself was added.
        /// </summary>
        public bool Add(ref Profile item)
        {
            // Short-circuits: with no resolver, Add is never called. A null resolver and a failed
            // Add both reach the same error line.
            if (_profileResolver != null && _profileResolver.Add(ref item))
            {
                // item is now the value the resolver returned through ref, so the new records
                // point at the profile as stored.
                var gamingMode = new GamingMode {Profile = item};
                Add(ref gamingMode);

                var ledBrightness = new LedBrightness { Profile = item };
                Add(ref ledBrightness);

                var ledPowerSettingsn = new LedPowerSettings { Profile = item };
                Add(ref ledPowerSettingsn);

                var mappingList = new Mappings { Profile = item };
                Add(ref mappingList);
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Deletes the profile, then reads the profile at index 0 for the same device and writes it
        /// back through Set(Profile). A failed delete is logged but does not stop those steps, so
        /// the result comes from the final steps. It is true only if GetAt finds a profile and the
        /// Set succeeds.
        /// </summary>
        public bool Delete(Profile item)
        {
            if (_profileResolver != null)
            {
                if (!_profileResolver.Delete(item))
                {
                    _logger.Error($"Failed to delete using data _profileResolver: {item}");
                }
                // A fresh Profile carrying only the deleted profile's Device is the key for GetAt.
                // item.Device is read here, so item must not be null.
                var profile = new Profile {Device = item.Device};
                // profile is checked again because the resolver can reassign it through ref. If
                // GetAt fails or yields null, control falls through and the method returns false.
                if (GetAt(0, ref profile) && profile != null)
                {
                    return Set(profile);
                }
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Like the other Get methods, the resolver fills item through ref; a failed read is logged
        /// and returns false.
        /// </summary>
        public bool Get(ref Profile item)
        {
            if (_profileResolver != null)
            {
                if (!_profileResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _profileResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Delete(Profile) also ends with this call, so its result decides what Delete returns.
        /// </summary>
        public bool Set(Profile item)
        {
            if (_profileResolver != null)
            {
                if (!_profileResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _profileResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Duplicates a profile and copies its four dependent records onto the copy. oldProfile
        /// keeps the caller's original reference. After the resolver's Duplicate, the code treats
        /// item, passed by ref, as the new profile.
        /// </summary>
        public bool Duplicate(ref Profile item)
        {
            if (_profileResolver != null)
            {
                var oldProfile = item;
                if (_profileResolver.Duplicate(ref item))
                {
                    // Each record is read under the old profile, pointed at the new one and saved
                    // with Set, not Add. Get and Set results are ignored, so the method returns
                    // true as soon as the profile itself was duplicated. Example: duplicating
                    // profile A into B reads A's gaming mode and stores that data under B.
                    var gamingMode = new GamingMode { Profile = oldProfile };
                    Get(ref gamingMode);
                    gamingMode.Profile = item;
                    Set(gamingMode);

                    var ledBrightness = new LedBrightness { Profile = oldProfile };
                    Get(ref ledBrightness);
                    ledBrightness.Profile = item;
                    Set(ledBrightness);

                    var ledPowerSettingsn = new LedPowerSettings { Profile = oldProfile };
                    Get(ref ledPowerSettingsn);
                    ledPowerSettingsn.Profile = item;
                    Set(ledPowerSettingsn);

                    var mappingList = new Mappings { Profile = oldProfile };
                    Get(ref mappingList);
                    mappingList.Profile = item;
                    Set(mappingList);
                    return true;
                }
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }

        /// <summary>
        /// Same sequence as Add(ref Profile), but the profile enters through the resolver's Import.
        /// item then holds the imported profile, and new dependent records holding only that
        /// profile are created for it.
        /// </summary>
        public bool Import(ref Profile item)
        {
            if (_profileResolver != null && _profileResolver.Import(ref item))
            {
                var gamingMode = new GamingMode { Profile = item };
                Add(ref gamingMode);

                var ledBrightness = new LedBrightness { Profile = item };
                Add(ref ledBrightness);

                var ledPowerSettingsn = new LedPowerSettings { Profile = item };
                Add(ref ledPowerSettingsn);

                var mappingList = new Mappings { Profile = item };
                Add(ref mappingList);
                return true;
            }
            _logger.Error($"data _profileResolver is null");
            return false;
        }
        #endregion

        #region GamingMode

        /// <summary>
        /// Follows the default mappings pattern: Add and Get pass item to the resolver unchanged,
        /// while Delete and Set treat a null item as success without calling it.
        /// </summary>
        public bool Add(ref GamingMode item)
        {
            if (_gamingModeResolver != null)
            {
                if (!_gamingModeResolver.Add(ref item))
                {
                    _logger.Error("Failed to add using data _gamingModeResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _gamingModeResolver is null");
            return false;
        }

        public bool Delete(GamingMode item)
        {
            if (_gamingModeResolver != null)
            {
                if (item != null && !_gamingModeResolver.Delete(item))
                {
                    _logger.Error("Failed to delete using data _gamingModeResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _gamingModeResolver is null");
            return false;
        }

        public bool Get(ref GamingMode item)
        {
            if (_gamingModeResolver != null)
            {
                if (!_gamingModeResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _gamingModeResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _gamingModeResolver is null");
            return false;
        }

        /// <summary>
        /// Rename and Duplicate call this with the result of a Get even when that Get failed, so
        /// whatever the record holds at that point is written.
        /// </summary>
        public bool Set(GamingMode item)
        {
            if (_gamingModeResolver != null)
            {
                if (item != null && !_gamingModeResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _gamingModeResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error($"data _gamingModeResolver is null");
            return false;
        }

        #endregion

        #region LedBrightness

        /// <summary>
        /// Same pattern as GamingMode. The profile Add, Import, Rename and Duplicate methods call
        /// into these LED brightness methods.
        /// </summary>
        public bool Add(ref LedBrightness item)
        {
            if (_ledBrightnessResolver != null)
            {
                if (!_ledBrightnessResolver.Add(ref item))
                {
                    _logger.Error("Failed to add using data _ledBrightnessResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledBrightnessResolver is null");
            return false;
        }

        public bool Delete(LedBrightness item)
        {
            if (_ledBrightnessResolver != null)
            {
                if (item != null && !_ledBrightnessResolver.Delete(item))
                {
                    _logger.Error("Failed to delete using data _ledBrightnessResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledBrightnessResolver is null");
            return false;
        }

        public bool Get(ref LedBrightness item)
        {
            if (_ledBrightnessResolver != null)
            {
                if (!_ledBrightnessResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _ledBrightnessResolver");
                    return false;
                }

                return true;
            }
            _logger.Error($"data _ledBrightnessResolver is null");
            return false;
        }

        public bool Set(LedBrightness item)
        {
            if (_ledBrightnessResolver != null)
            {
                if (item != null && !_ledBrightnessResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _ledBrightnessResolver: {item}");
                    return false;
                }

                return true;
            }
            _logger.Error($"data _ledBrightnessResolver is null");
            return false;
        }
        #endregion

        #region LedPowerSettings

        /// <summary>
        /// Same pattern as GamingMode and LedBrightness, and likewise reached from the profile
        /// fan-out.
        /// </summary>
        public bool Add(ref LedPowerSettings item)
        {
            if (_ledPowerSettingsResolver != null)
            {
                if (!_ledPowerSettingsResolver.Add(ref item))
                {
                    _logger.Error("Failed to add using data _ledPowerSettingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledPowerSettingsResolver is null");
            return false;
        }

        public bool Delete(LedPowerSettings item)
        {
            if (_ledPowerSettingsResolver != null)
            {
                if (item != null && !_ledPowerSettingsResolver.Delete(item))
                {
                    _logger.Error("Failed to delete using data _ledPowerSettingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledPowerSettingsResolver is null");
            return false;
        }

        public bool Get(ref LedPowerSettings item)
        {
            if (_ledPowerSettingsResolver != null)
            {
                if (!_ledPowerSettingsResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _ledPowerSettingsResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledPowerSettingsResolver is null");
            return false;
        }

        public bool Set(LedPowerSettings item)
        {
            if (_ledPowerSettingsResolver != null)
            {
                if (item != null && !_ledPowerSettingsResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _ledPowerSettingsResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _ledPowerSettingsResolver is null");
            return false;
        }
        #endregion

        #region Mappings

        /// <summary>
        /// Also called by Add and Import for a new profile, where its result is not checked.
        /// </summary>
        public bool Add(ref Mappings item)
        {
            if (_mappingResolver != null)
            {
                if (!_mappingResolver.Add(ref item))
                {
                    _logger.Error("Failed to add using data _mappingResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _mappingResolver is null");
            return false;
        }

        public bool Delete(Mappings item)
        {
            if (_mappingResolver != null)
            {
                if (item != null && !_mappingResolver.Delete(item))
                {
                    _logger.Error("Failed to delete using data _mappingResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _mappingResolver is null");
            return false;
        }

        /// <summary>
        /// Reads the stored mappings and validates them against the device's default mappings. The
        /// mappings resolver, the default mappings resolver and the checker must all exist.
        /// item.Device keys the defaults lookup and is read before the mappings Get, so item must
        /// not be null. When ValidateMappings returns false, the list it hands back through ref is
        /// put on item and saved. The save result is ignored, so the method returns true whenever
        /// both reads succeed.
        /// </summary>
        public bool Get(ref Mappings item)
        {
            if (_mappingResolver != null && _defaultMappingsResolver != null && _checker != null)
            {
                var defaultMappings = new DefaultMappings
                {
                    Device = item.Device
                };
                // Both reads must succeed. || stops at the first failure, so the defaults are not
                // read when the mappings read fails, and either failure gives the same error.
                if (!_mappingResolver.Get(ref item) || !_defaultMappingsResolver.Get(ref defaultMappings))
                {
                    _logger.Error("Failed to get using data _mappingResolver");
                    return false;
                }
                // item.MappingList is replaced only when the check fails; until then the local
                // alone receives what the checker returns through ref.
                var mapping = item.MappingList;
                if (!_checker.ValidateMappings(item.Device, ref mapping, defaultMappings.MappingList))
                {
                    item.MappingList = mapping;
                    // Calls the Mappings overload of Set, which writes through the mappings
                    // resolver.
                    Set(item);
                }
                return true;
            }
            _logger.Error($"data _mappingResolver is null");
            return false;
        }

        public bool Set(Mappings item)
        {
            if (_mappingResolver != null)
            {
                if (item != null && !_mappingResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _mappingResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _mappingResolver is null");
            return false;
        }

        /// <summary>
        /// MappingState writes go to the same mappings resolver through its own Set overload. A
        /// null state returns true without a call.
        /// </summary>
        public bool Set(Contract.MappingStateLib.MappingState item)
        {
            if (_mappingResolver != null)
            {
                if (item != null && !_mappingResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _mappingResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error("data _mappingResolver is null");
            return false;
        }

        /// <summary>
        /// Performs the same reads and validation as Get(ref Mappings), but the result reports
        /// whether the stored list changed. It is true only when ValidateMappings returned false
        /// and its list was put on item. It is false both when the list passed the check and when a
        /// dependency or read failed.
        /// </summary>
        public bool MappingsChanged(ref Mappings item)
        {
            if (_mappingResolver != null && _defaultMappingsResolver != null && _checker != null)
            {
                var defaultMappings = new DefaultMappings
                {
                    Device = item.Device
                };

                // Re-reads item from storage, so any MappingList the caller put on item before the
                // call is replaced by the stored one before validation.
                if (!_mappingResolver.Get(ref item) || !_defaultMappingsResolver.Get(ref defaultMappings))
                {
                    _logger.Error("Failed to get using data _mappingResolver");
                    return false;
                }

                var allow = item.MappingList;
                if (!_checker.ValidateMappings(item.Device, ref allow, defaultMappings.MappingList))
                {
                    item.MappingList = allow;
                    // A failed save is only logged. The method still returns true because item
                    // already holds the list the checker returned.
                    if (!Set(item))
                    {
                        _logger.Error("Failed to save mappings to storage.");
                    }
                    return true;
                }
                return false;
            }
            _logger.Error($"data _mappingResolver is null");
            return false;
        }
        #endregion

        #region FunctionSwitch

        /// <summary>
        /// FunctionSwitch, SystemLighting and PerformanceMode offer only Get and Set, with the same
        /// null and logging rules as the other feature regions.
        /// </summary>
        public bool Get(ref FunctionSwitch item)
        {
            if (_functionSwitchResolver != null)
            {
                if (!_functionSwitchResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _functionSwitchResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _functionSwitchResolver is null");
            return false;
        }

        /// <summary>
        /// A null item returns true without reaching the resolver.
        /// </summary>
        public bool Set(FunctionSwitch item)
        {
            if (_functionSwitchResolver != null)
            {
                if (item != null && !_functionSwitchResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _functionSwitchResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _functionSwitchResolver is null");
            return false;
        }
        #endregion

        #region SystemLighting

        public bool Get(ref SystemLighting item)
        {
            if (_systemLightingResolver != null)
            {
                if (!_systemLightingResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _systemLightingResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _systemLightingResolver is null");
            return false;
        }

        /// <summary>
        /// As with FunctionSwitch, a null item is skipped and counts as success.
        /// </summary>
        public bool Set(SystemLighting item)
        {
            if (_systemLightingResolver != null)
            {
                if (item != null && !_systemLightingResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _systemLightingResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _systemLightingResolver is null");
            return false;
        }
        #endregion

        #region PerformanceMode

        public bool Get(ref PerformanceMode item)
        {
            if (_performanceModeResolver != null)
            {
                if (!_performanceModeResolver.Get(ref item))
                {
                    _logger.Error("Failed to get using data _performanceModeResolver");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _performanceModeResolver is null");
            return false;
        }

        /// <summary>
        /// Same rule: only a non-null item whose write fails returns false.
        /// </summary>
        public bool Set(PerformanceMode item)
        {
            if (_performanceModeResolver != null)
            {
                if (item != null && !_performanceModeResolver.Set(item))
                {
                    _logger.Error($"Failed to set using data _performanceModeResolver: {item}");
                    return false;
                }
                return true;
            }
            _logger.Error($"data _performanceModeResolver is null");
            return false;
        }
        #endregion
    }
}
