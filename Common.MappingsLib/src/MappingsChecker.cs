/*
 * Checks user key mappings against the data they refer to (profiles, macros, lighting effects,
 * keymaps and profiles on other devices) and replaces broken entries with their default
 * counterparts. The constructor takes the lighting and profile resolvers whose Id is 0, keeps
 * every keymap resolver for a later per-product choice, subscribes to uninstall notifications and
 * reads two module-installed flags. Those flags gate the macro and lighting checks: while a module
 * is flagged absent, each mapping that depends on it fails. After a matching uninstall the flags
 * are re-read and MappingsUpdatedEvent is raised with handle 0. The two public Validate methods
 * run the same loop and differ only in how keymaps are looked up.
 */
using Common.Configurator;
using Common.Internal;
using Common.LightingLib;
using Common.MacroLib;
using Common.ProfileLib;
using Common.BrisaRia.Updates;
using Common.Storage;
using Contract.Common;
using Contract.KeymappingsLib;
using Contract.LightingEffectsLib;
using Contract.MappingsLib;
using System.Collections.Generic;
using System.Linq;
using Device = Contract.Common.Device;
using Profile = Contract.Common.Profile;

namespace Common.MappingsLib
{
    public class MappingsChecker : IMappingsChecker
    {
        private readonly ITextLogger _logger;
        private readonly Utility _util;
        private readonly IUpdates _updates;
        private readonly IConfiguratorManager _manager;
        private readonly IDataMacroResolver _macroResolver;
        private readonly IDataProfileResolver _profileResolver;
        private readonly IDataLightingResolver _lightPacResolver;
        /// <summary>
        /// The whole collection is kept because ValidateKeymap chooses the resolver whose Id equals
        /// the device's Product_ID, falling back to the one with Id 0.
        /// </summary>
        private readonly IEnumerable<IDataKeymappingsResolver> _keymapResolvers;
        /// <summary>
        /// Both flags are set only in RefreshInstalledModulesFlag, which runs in the constructor
        /// and after a matching uninstall, so they hold the state seen at the last of those calls.
        /// </summary>
        private bool _bMacroInstalled;
        private bool _bChromStudioInstalled;

        public MappingsChecker(ITextLogger logger,
                                Utility util,
                                IUpdates updates,
                                IConfiguratorManager manager,
                                IDataMacroResolver macroResolver,
                                IEnumerable<IDataLightingResolver> lightPacResolvers,
                                IEnumerable<IDataProfileResolver> profileResolvers,
                                IEnumerable<IDataKeymappingsResolver> keymapResolvers)
        {
            _logger = logger;
            _util = util;
            _updates = updates;
            _manager = manager;
            _macroResolver = macroResolver;
            // Only the resolver with Id 0 is used; if none has that Id the field stays null and
            // the profile and inter-device checks treat mappings as valid, while lighting still
            // fails when its module flag is off.
            _lightPacResolver = lightPacResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _profileResolver = profileResolvers.FirstOrDefault(resolver => resolver.Id == 0);
            _keymapResolvers = keymapResolvers;

            // Missing resolvers are only logged and construction continues; the checks that need
            // them then report mappings as valid.
            if (_profileResolver == null)
            {
                logger.Error("Data profile resolver unavailable.");
            }

            if (_keymapResolvers == null)
            {
                logger.Error("Data keymap resolvers unavailable.");
            }

            // Re-reading the module flags after an uninstall keeps the macro and lighting checks
            // in step with what is installed.
            _updates.OnUninstallationCompleted += new OnInstallationEvent(_updates_OnUninstallationCompleted);
            // The flags must be set before any Validate call, because ValidateMacro and
            // ValidateLightPac test them before anything else.
            RefreshInstalledModulesFlag();
        }

        /// <summary>
        /// Failed uninstalls (Result false) are ignored. Matching is by substring, so any
        /// uninstalled name containing either string triggers a refresh followed by a notification
        /// with handle 0.
        /// </summary>
        private void _updates_OnUninstallationCompleted(InstallEventArgs args)
        {
            if (args.Result.Equals(false)) return;

            if (args.Name.Contains("Macro") || args.Name.Contains("Chroma Studio"))
            {
                RefreshInstalledModulesFlag();
                MappingSettingsUpdated(0);
            }
        }

        private void RefreshInstalledModulesFlag()
        {
            // With a null Utility both flags become false through the ?? fallback, which makes
            // every macro and lighting mapping invalid.
            _bMacroInstalled = _util?.IsInstalled("SOFTWARE\\Ixtelin\\Welbevia\\IxtelinMacro") ?? false;
            _bChromStudioInstalled = _util?.IsInstalled("SOFTWARE\\Ixtelin\\Welbevia\\IxtelinChromaStudio") ?? false;
        }

        public event OnMappingsUpdated MappingsUpdatedEvent;
        /// <summary>
        /// Invokes the event synchronously on the caller's thread and passes the handle through
        /// unchanged; with no subscribers nothing happens.
        /// </summary>
        public void MappingSettingsUpdated(long handle)
        {
            MappingsUpdatedEvent?.Invoke(handle);
        }

        /// <summary>
        /// Repairs the list in place and returns false if any entry was renamed or reset. Default
        /// entries, HyperShift entries, inter-device entries other than profile switches, keymap
        /// entries that are not keymap switches and groups not listed are left untouched. Example:
        /// a Macro mapping whose macro Guid is not found makes ValidateMacro false, so the entry is
        /// replaced by a clone of the default with the same key, keeps its own IsHyperShift value,
        /// and the method returns false.
        /// </summary>
        public bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings)
        {
            var bResult = true;
            // A list shorter than the defaults is reported valid without being inspected; for
            // example 10 mappings against 12 defaults returns true and changes nothing.
            if (mappings.Count < defaultmappings.Count)
            {
                return bResult;
            }

            for (var i = 0; i < mappings.Count; i++)
            {
                var mapping = mappings[i];
                // Entries still marked as default are skipped; only changed entries are checked.
                if (mapping.IsDefault == false)
                {
                    var bIsValid = true;
                    switch (mapping.MappingGroup)
                    {
                        case MappingGroup.HyperShift:
                            continue;
                        case MappingGroup.Profile:
                            {
                                var newName = "";
                                // A profile that exists under a new name comes back invalid with
                                // that name in newName, and only the name is updated while the
                                // mapping is kept. A missing profile leaves newName empty, so the
                                // mapping is reset below.
                                bIsValid = ValidateProfile(device, mapping, ref newName);
                                if (bIsValid == false && newName != string.Empty)
                                {
                                    mappings[i].ProfileGroup.Name = newName;
                                    bResult = false;
                                    continue;
                                }
                                break;
                            }
                        case MappingGroup.Macro:
                            {
                                bIsValid = ValidateMacro(device, mapping);
                                break;
                            }
                        case MappingGroup.Lightpac:
                            {

                                var newName = "";
                                // Same rule as for profiles: a lighting effect that still exists
                                // but carries a different name gets its label updated rather than
                                // a reset.
                                bIsValid = ValidateLightPac(device, mapping, ref newName);
                                if (bIsValid == false && newName != string.Empty)
                                {
                                    mappings[i].LightpacGroup.Name = newName;
                                    bResult = false;
                                    continue;
                                }
                                break;

                            }
                        case MappingGroup.Keymap:
                            {
                                // Only keymap switches are checked; other keymap assignment types
                                // keep bIsValid true and stay unchanged.
                                if (mapping.KeymapGroup.KeymapAssignmentType == KeymapAssignmentType.KeymapSwitch)
                                {
                                    bIsValid = ValidateKeymap(device, mapping);
                                }
                                break;
                            }
                        case MappingGroup.Interdevice:
                            {
                                // The continue in the inner default applies to the enclosing for
                                // loop, so inter-device types other than profile switches are
                                // skipped entirely.
                                switch (mapping.InterDeviceGroup.InterDeviceType)
                                {
                                    case InterDeviceType.SwitchProfile:
                                        bIsValid = ValidateInterDeviceProfile(mapping);
                                        break;
                                    default:
                                        continue;
                                }
                                break;
                            }
                        default:
                            continue;
                    }

                    if (!bIsValid)
                    {
                        _logger.Debug("Resetting default mapping value.");

                        var bIsHyperShift = mapping.IsHyperShift;
                        // The default is matched with IsSameKey and cloned so the repaired list
                        // holds its own instance; IsHyperShift is carried over from the entry
                        // being replaced.
                        mapping = defaultmappings.FirstOrDefault(m => m.IsSameKey(mapping))?.Clone();
                        mapping.IsHyperShift = bIsHyperShift;

                        // The element is replaced by index, so the caller sees the change in the
                        // same list object without the ref parameter being reassigned.
                        mappings[i] = mapping;
                        bResult = false;
                        continue;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Same algorithm as ValidateMappings, scoped to a profile: profile, macro and lighting
        /// checks use profile.Device, while keymap-switch checks ask the keymap resolver for the
        /// profile's keymaps instead of the device's.
        /// </summary>
        public bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings)
        {
            var bResult = true;
            if (mappings.Count < defaultmappings.Count)
            {
                return bResult;
            }

            for (var i = 0; i < mappings.Count; i++)
            {
                var mapping = mappings[i];
                if (mapping.IsDefault == false)
                {
                    var bIsValid = true;
                    switch (mapping.MappingGroup)
                    {
                        case MappingGroup.HyperShift:
                            continue;
                        case MappingGroup.Profile:
                        {
                            var newName = "";
                            bIsValid = ValidateProfile(profile.Device, mapping, ref newName);
                            if (bIsValid == false && newName != string.Empty)
                            {
                                mappings[i].ProfileGroup.Name = newName;
                                bResult = false;
                                continue;
                            }
                            break;
                        }
                        case MappingGroup.Macro:
                        {
                            bIsValid = ValidateMacro(profile.Device, mapping);
                            break;
                        }
                        case MappingGroup.Lightpac:
                        {

                            var newName = "";
                            bIsValid = ValidateLightPac(profile.Device, mapping, ref newName);
                            if (bIsValid == false && newName != string.Empty)
                            {
                                mappings[i].LightpacGroup.Name = newName;
                                bResult = false;
                                continue;
                            }
                            break;

                        }
                        case MappingGroup.Keymap:
                        {
                            if (mapping.KeymapGroup.KeymapAssignmentType == KeymapAssignmentType.KeymapSwitch)
                            {
                                bIsValid = ValidateKeymap(profile, mapping);
                            }
                            break;
                        }
                        case MappingGroup.Interdevice:
                        {
                            switch (mapping.InterDeviceGroup.InterDeviceType)
                            {
                                case InterDeviceType.SwitchProfile:
                                    bIsValid = ValidateInterDeviceProfile(mapping);
                                    break;
                                default:
                                    continue;
                            }
                            break;
                        }
                        default:
                            continue;
                    }

                    if (!bIsValid)
                    {
                        _logger.Debug("Resetting default mapping value.");

                        var bIsHyperShift = mapping.IsHyperShift;
                        mapping = defaultmappings.FirstOrDefault(m => m.IsSameKey(mapping))?.Clone();
                        mapping.IsHyperShift = bIsHyperShift;

                        mappings[i] = mapping;
                        bResult = false;
                        continue;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns false when the lighting module flag is off, when the effect Guid is not found,
        /// or when it is found under a different name, which is then placed in newName. Without a
        /// resolver it returns true. The query object has Mode set to "advanced" before the lookup.
        /// </summary>
        private bool ValidateLightPac(Device device, Mapping mapping, ref string newName)
        {
            newName = string.Empty;

            if (!_bChromStudioInstalled)
            {
                return false;
            }

            if (_lightPacResolver != null)
            {
                var data = new global::Contract.LightingEffectsLib.LightingEffects { Mode = "advanced" };
                data.Guid = mapping.LightpacGroup.Guid;
                if (_lightPacResolver.Get(ref data))
                {
                    if (!mapping.LightpacGroup.Name.Equals(data.Name))
                    {
                        newName = data.Name;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the target device by PID through the configurator manager and checks that the
        /// profile Guid exists on it. If the manager or resolver is missing, or the manager finds
        /// no device for that PID, the mapping is kept as valid.
        /// </summary>
        private bool ValidateInterDeviceProfile(Mapping mapping)
        {
            if (_profileResolver != null && _manager != null)
            {
                var dev = _manager.FindDeviceByPid(mapping.InterDeviceGroup.PID);
                if (dev != null)
                {
                    var data = new Profile {Device = dev, ProfileId = mapping.InterDeviceGroup.Guid};
                    return _profileResolver.Get(ref data);
                }
            }
            return true;
        }

        /// <summary>
        /// A non-empty keymap list containing the mapped KeymapGroup.Id makes the mapping valid. No
        /// matching resolver, a failed Get or an empty list makes it invalid. If the resolver
        /// collection or the manager is null, the check passes.
        /// </summary>
        private bool ValidateKeymap(Device device, Mapping mapping)
        {
            if (_keymapResolvers != null && _manager != null)
            {
                var resolver = _keymapResolvers.FirstOrDefault(resolver_ => resolver_.Id == device.Product_ID);
                if (resolver == null)  resolver = _keymapResolvers.FirstOrDefault(resolver_ => resolver_.Id == 0);

                if (resolver != null)
                {
                    var data = new Keymappings();
                    data.Device = device;
                    if (resolver.Get(ref data) && data.KeymapList.Count > 0)
                    {
                        return data.KeymapList.Count(k => k.Id == mapping.KeymapGroup.Id) > 0;
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same resolver choice as the device overload, still keyed on profile.Device.Product_ID,
        /// but the query carries the profile, so the keymaps are the ones the resolver returns for
        /// that profile.
        /// </summary>
        private bool ValidateKeymap(Profile profile, Mapping mapping)
        {
            if (_keymapResolvers != null && _manager != null)
            {
                var resolver = _keymapResolvers.FirstOrDefault(resolver_ => resolver_.Id == profile.Device.Product_ID);
                if (resolver == null)  resolver = _keymapResolvers.FirstOrDefault(resolver_ => resolver_.Id == 0);

                if (resolver != null)
                {
                    var data = new Keymappings();
                    data.Profile = profile;
                    if (resolver.Get(ref data) && data.KeymapList.Count > 0)
                    {
                        return data.KeymapList.Count(k => k.Id == mapping.KeymapGroup.Id) > 0;
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails whenever the macro module flag is off, whatever the resolver. Otherwise the
        /// mapping is valid when the resolver finds the macro whose Guid is MacroGroup.Id, and
        /// always valid when there is no resolver.
        /// </summary>
        private bool ValidateMacro(Device device, Mapping mapping)
        {
            if (!_bMacroInstalled)
            {
                return false;
            }

            if (_macroResolver != null)
            {
                var data = new global::Contract.MacroLib.Macro();
                data.Guid = mapping.MacroGroup.Id;
                return _macroResolver.Get(ref data);
            }

            return true;
        }

        /// <summary>
        /// Looks the profile up by device and ProfileId. A missing profile returns false with an
        /// empty newName, which leads to a reset. A profile found under a different name returns
        /// false with that name, so only the name changes. A matching name or a null resolver
        /// returns true. Names are compared with case-sensitive string.Equals.
        /// </summary>
        private bool ValidateProfile(Device device, Mapping mapping, ref string newName)
        {
            newName = string.Empty;

            if (_profileResolver != null)
            {
                var data = new Profile();
                data.Device = device;
                data.ProfileId = mapping.ProfileGroup.ProfileId;
                if (_profileResolver.Get(ref data))
                {
                    if (!mapping.ProfileGroup.Name.Equals(data.Name))
                    {
                        newName = data.Name;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
