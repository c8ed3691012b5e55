using Common.Internal;
using Common.MappingsLib;
using Common.ProfileLib;
using Common.Storage;
using Common.Storage.Basic;
using Contract.KeymappingsLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Resolver.Storage.KeymappingsLib
{
    /// <summary>
    /// This features data resolver provides ability to load, save and delete keymappings.
    /// Keymappings are saved for each device and available profiles.
    /// </summary>
    public class KeymappingsDataResolver : IDataKeymappingsResolver
    {
        /// <summary>
        /// Maximum allowed characters in keymap name.
        /// </summary>
        private const int _MAXNAMELENGTH = 64;

        /// <summary>
        /// Character limit in keymap name to assign the number after renaming a duplicated keymap.
        /// </summary>
        /// <remarks>Exclude " (X)" from renaming. Including it will allow the new keymap to exceed the maximum character limit.</remarks>
        private const int _MAXNAMELIMIT = _MAXNAMELENGTH / 2;

        /// <summary>
        /// The logger instance to use for logging.
        /// </summary>
        protected ITextLogger _logger = null;

        /// <summary>
        /// The server storage writer. This interface provides functionality for writing files to the server storage.
        /// </summary>
        protected IServerWriter _server = null;

        /// <summary>
        /// The local storage reader. This interface provides functionality for reading files from the local storage.
        /// </summary>
        protected ILocalWriter _local = null;

        /// <summary>
        /// The storage utility instance to use to get the resource path for serializing and deserializing.
        /// </summary>
        protected Utility _util = null;

        /// <summary>
        /// The resolver interface of profile data resolver.
        /// </summary>
        protected readonly IDataProfileResolver _profile = null;

        /// <summary>
        /// Constructor of <see cref="KeymappingsDataResolver"/> class.
        /// </summary>
        /// <param name="logger">The logger to use for logging.</param>
        /// <param name="writer">The <see cref="IServerWriter" /> to use for reading and writing storage files.</param>
        /// <param name="reader">The <see cref="ILocalWriter" /> to use for reading and writing storage files.</param>
        /// <param name="util">The <see cref="Utility" /> to use for storage related operations.</param>
        /// <param name="profiles">The profile resolvers available to the feature.</param>
        public KeymappingsDataResolver(
            ITextLogger logger,
            IServerWriter writer,
            ILocalWriter reader,
            Utility util,
            IEnumerable<IDataProfileResolver> profiles)
        {
            _logger = logger;
            _util = util;
            _server = writer;
            _local = reader;
            // Only the profile resolver whose Id matches the server storage type is kept; if none
            // is registered, _profile stays null and GetProfileId and Set report failure.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == (int)CommonEnum.StorageType.eServer);
            Id = (int)CommonEnum.StorageType.eServer;
        }

        /// <summary>
        /// Gets or sets the ID of the resolver.
        /// </summary>
        public int Id { get; set; }


        /// <summary>
        /// Called to add keymappings.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for adding.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool Add(ref Keymappings item)
        {
            try
            {
                // A null item or device counts as success here, so the caller sees true although
                // nothing was written.
                if (item == null || item.Device == null)
                {
                    // exit if keymappings is null
                    return true;
                }

                if (String.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    // exit if device info is empty
                    return true;
                }

                Contract.Common.Profile profile = item.Profile;

                // This alias is the same object as item, so the default file path is built from
                // item's own device and feature before the read replaces the reference.
                Keymappings defaultKeymappings = item;
                if (_local.Read(_util.GetDefaultFilePath(defaultKeymappings), ref defaultKeymappings))
                {
                    if (defaultKeymappings != null && defaultKeymappings.KeymapList.Count > 0)
                    {
                        // The first default keymap gets a fresh Id so that it becomes the active
                        // keymap and cannot collide with the Id held in the defaults file.
                        defaultKeymappings.KeymapList[0].Id = Guid.NewGuid();
                        item.ActiveKeymapId = defaultKeymappings.KeymapList[0].Id;
                        // Every default keymap is appended to item's list, but only the first one
                        // has been given a new Id.
                        item.KeymapList.AddRange(defaultKeymappings.KeymapList);
                    }
                }

                // When the profile is missing or has an empty Id, the active profile is resolved
                // before the storage path is built, because the path depends on the profile Id.
                if (profile == null || profile.ProfileId.Equals(Guid.Empty))
                {
                    GetProfileId(ref profile);
                }

                _server.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called to delete keymappings.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for deleting.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool Delete(Keymappings item)
        {
            var success = false;

            try
            {
                if (item != null && item.Device != null && _server != null)
                {
                    success = _server.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Called to get keymappings.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for getting.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool Get(ref Keymappings item)
        {
            var success = false;

            try
            {
                success = GetKeymap(ref item);

                // Get reports true only when the load succeeded and item is non-null.
                success = success && item != null;
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Called to get keymappings from the stored file, adding the default keymappings when none are stored.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for getting.</param>
        /// <returns>True if success; otherwise false.</returns>
        private bool GetKeymap(ref Keymappings item)
        {
            var success = false;

            try
            {
                if (item == null || item.Device == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (String.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (_server == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                var profile = item.Profile;
                // Profile is the same object as item.Profile, so this also sets the device on the
                // caller's profile, which is later used to restore item.Device.
                profile.Device = item.Device;
                if (item.Profile.ProfileId == Guid.Empty)
                {
                    GetProfileId(ref profile);
                }

                // Read replaces item with the stored instance, which is why the profile and device
                // captured beforehand are written back onto it afterwards.
                success = _server.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);
                item.Profile = profile;
                item.Device = profile.Device;

                if (!success)
                {
                    _logger.Warn($"Failed to get {item.Feature.Name} from storage. Adding default.");
                    // When nothing is stored, a fresh set is seeded from the local defaults and
                    // written to the server, so the first Get for a device also creates its file.
                    if (Add(ref item))
                    {
                        item.Profile = profile;
                        item.Device = profile.Device;
                        success = true;
                    }
                    else
                    {
                        _logger.Error($"Failed to add default profile for {item.Feature.Name}.");
                    }

                    return success;
                }

                // Convert profiles to new standard
                // 
                // Before updates could be made, profiles did not have identifiers.
                // New versions made identifiers 1-8 reserved.
                // This block negates the need to reset profiles for updates, and allows switching to legacy versions.
                // When updating from legacy installation, profiles with no identifiers will be modified by the priority listed.
                // 
                // 1. Actual Id = 0 -> Slot = 0:
                //    Accept profile, and assign an Id between 1 and 8,
                //    by looping through all available Ids until a match is found.
                //
                // 2. Actual Id = 0 -> Slot = 1 - 8:
                //    Accept profile, as is.
                if (item.KeymapList.Any(x => x.Slot.Equals((int)KeymapSlot.None)))
                {
                    // Update convertible keymappings.
                    _logger.Info("Converting Keymappings.");
                    // Each keymap without a slot takes the lowest free slot from One to Eight. It
                    // stays at None if all eight are already taken, and the condition above then
                    // repeats this conversion and rewrite on every later load.
                    for (var i = 0; i < item.KeymapList.Count; i++)
                    {
                        if (item.KeymapList[i].Slot.Equals((int)KeymapSlot.None))
                        {
                            for (var j = (int)KeymapSlot.One; j <= (int)KeymapSlot.Eight; j++)
                            {
                                // The search runs against the list as updated so far, so two
                                // unslotted keymaps never receive the same slot.
                                if (!item.KeymapList.Any(x => x.Slot.Equals(j)))
                                {
                                    item.KeymapList[i].Slot = j;
                                    break;
                                }
                            }
                        }
                    }

                    // Save converted keymappings.
                    if (!_server.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item))
                    {
                        _logger.Error($"Failed to rewrite keymappings to storage!");
                    }
                }

            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Called to get the keymaps from the stored file.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for getting.</param>
        /// <returns>True if success; otherwise false.</returns>
        private bool GetKeymapNoDefault(ref Keymappings item)
        {

            // This mirrors GetKeymap, but a missing stored file stays a failure; Set relies on
            // that so it can write item directly instead of seeding defaults.
            var success = false;

            try
            {
                if (item == null || item.Device == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (String.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (_server == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                var profile = item.Profile;
                profile.Device = item.Device;
                if (item.Profile.ProfileId == Guid.Empty)
                {
                    GetProfileId(ref profile);
                }

                success = _server.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);
                item.Profile = profile;
                item.Device = profile.Device;

            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Called to save the current active keymap of keymappings to server.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool Set(Keymappings item)
        {
            var success = false;

            try
            {
                if (item == null || item.Device == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (String.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                if (_server == null || _profile == null)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                    return success;
                }

                var profile = item.Profile;
                profile.Device = item.Device;

                // A profile Id already set on the item is trusted as is, and the active profile is
                // resolved only when that Id is empty.
                success = item.Profile.ProfileId != Guid.Empty;
                if (!success)
                {
                    success = GetProfileId(ref profile);

                }

                if (success)
                {
                    Keymappings tempKeymappings = item;
                    // TempKeymappings starts as item but is replaced by the stored copy, so the
                    // merge below edits the stored set and item supplies only the active keymap's
                    // bindings.
                    if (GetKeymapNoDefault(ref tempKeymappings))
                    {
                        // write the current mappings on the keymap
                        var keymappingsIndex = tempKeymappings.KeymapList.FindIndex(x => x.Id == tempKeymappings.ActiveKeymapId);
                        // Returning here keeps success true even though nothing was written.
                        if (keymappingsIndex < 0)
                        {
                            // invalid active keymap id
                            return success;
                        }

                        var currentKeymap = item.KeymapList.Find(x => x.Id == item.ActiveKeymapId);
                        if (currentKeymap == null)
                        {
                            // invalid active keymap
                            return success;
                        }

                        // A DPAD mode of None is treated as unset and never overwrites the stored
                        // mode.
                        if (currentKeymap.DPADMode != Contract.MappingsLib.DPADMode.Invalid)
                        {
                            tempKeymappings.KeymapList[keymappingsIndex].DPADMode = currentKeymap.DPADMode;
                        }

                        var bindings = currentKeymap.MappingList.ToArray();
                        for (int i = 0; i < bindings.Length; i++)
                        {
                            var binding = bindings[i];

                            // Bindings are matched by key, so stored bindings that item does not
                            // mention are kept rather than removed.
                            var findIndex = tempKeymappings.KeymapList[keymappingsIndex].MappingList.FindIndex(m => m.IsSameKey(binding));
                            if (findIndex >= 0)
                            {
                                // replace the binding
                                tempKeymappings.KeymapList[keymappingsIndex].MappingList[findIndex] = binding;
                            }
                            else
                            {
                                // add the binding
                                tempKeymappings.KeymapList[keymappingsIndex].MappingList.Add(binding);
                            }
                        }

                        // save the updated keymaps
                        success = _server.Write(_util.GetFeatureStoragePath(tempKeymappings, profile.ProfileId.ToString()), tempKeymappings.Feature.Id.ToString(), tempKeymappings);
                    }
                    else
                    {
                        // When no stored file exists, the whole item is written as is.
                        success = _server.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Called to switch the active of loaded keymappings to save.
        /// </summary>
        /// <param name="item">The <see cref="Keymappings" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool SwitchKeymap(Keymappings item)
        {
            var success = false;

            try
            {
                if (item != null && item.Device != null && _server != null)
                {
                    var keymappings = item;
                    if (GetKeymap(ref keymappings))
                    {
                        if (keymappings != null && keymappings.ActiveKeymapId != item.ActiveKeymapId)
                        {
                            keymappings.ActiveKeymapId = item.ActiveKeymapId;
                            success = _server.Write(_util.GetFeatureStoragePath(keymappings, keymappings.Profile.ProfileId.ToString()), keymappings.Feature.Id.ToString(), keymappings);
                        }
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Get the active profile ID <see cref="Guid"/>.
        /// </summary>
        /// <param name="item">The active profile reference.</param>
        /// <returns>True if success; otherwise false.</returns>
        private bool GetProfileId(ref Contract.Common.Profile item)
        {
            try
            {
                if (_profile == null)
                {
                    return false;
                }

                var profile = item;
                // The cast is needed because the Get(ref Profile) call is reached through
                // IFeatureResolver and not through IDataProfileResolver.
                if (_profile.Get(ref profile))
                {
                    // ProfileId is a Guid, so this check is always true and a successful Get
                    // always copies the Id and name.
                    if (profile.ProfileId != null)
                    {
                        item.ProfileId = profile.ProfileId;
                        item.Name = profile.Name;
                    }
                }

                // Success is judged by a non-empty profile name, not by the Id, so a profile with
                // an empty name counts as unresolved.
                return item.Name.Length > 0;
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Insert or update the keymap on the stored file.
        /// </summary>
        /// <param name="device">The loaded device's information.</param>
        /// <param name="item">The <see cref="Keymapping" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool AddKeymap(Contract.Common.Device device, ref Keymapping item)
        {
            var success = false;

            Keymappings keymappings = new Keymappings
            {
                Device = device
            };

            if (GetKeymap(ref keymappings))
            {
                // At most eight keymaps are allowed, matching the eight slots.
                if (keymappings.KeymapList.Count >= (int)KeymapSlot.Eight)
                {
                    return success;
                }

                string newName = "";
                // The name is generated before the slot is checked, so an occupied slot still
                // fails below even though "Keymap N" was produced.
                if (!GenerateName(ref newName, keymappings, item.Slot))
                {
                    return false;
                }

                if (item.Slot != (int)KeymapSlot.None)
                {
                    var profileSlot = item.Slot;

                    // Slots outside One to Eight are rejected, and an explicit slot must not
                    // already be taken. Slot None skips this check.
                    if (((profileSlot) >= (int)KeymapSlot.One) && ((profileSlot) <= (int)KeymapSlot.Eight))
                    {
                        // The profile ID is not 0. Scan profiles to prevent duplicates.
                        // If the profile ID already exists...
                        if (keymappings.KeymapList.Any(x => x.Slot.Equals(profileSlot)))
                        {
                            _logger.Error($"Slot {profileSlot} already exists");
                            return false;
                        }
                    }
                    else
                    {
                        _logger.Error($"Invalid slot {profileSlot}");
                        return false;
                    }
                }

                var keymap = new Keymapping
                {
                    Name = newName,
                    Slot = item.Slot,
                    Id = Guid.NewGuid(),
                };

                // save the keymapping
                try
                {
                    Keymappings defaultKeymappings = new Keymappings();
                    defaultKeymappings.Device = device;
                    // The new keymap copies the bindings and DPAD mode of the first default
                    // keymap; without a defaults file it is not created and false is returned.
                    success = _local.Read(_util.GetDefaultFilePath(defaultKeymappings), ref defaultKeymappings);
                    if (success && defaultKeymappings != null && defaultKeymappings.KeymapList.Count > 0)
                    {
                        // This assigns the default list itself rather than a copy.
                        keymap.MappingList = defaultKeymappings.KeymapList[0].MappingList;
                        keymap.DPADMode = defaultKeymappings.KeymapList[0].DPADMode;
                    }
                    else
                    {
                        return success;
                    }

                    keymappings.KeymapList.Add(keymap);
                    // A newly added keymap becomes the active one.
                    keymappings.ActiveKeymapId = keymap.Id;

                    success = _server.Write(_util.GetFeatureStoragePath(keymappings, keymappings.Profile.ProfileId.ToString()), keymappings.Feature.Id.ToString(), keymappings);
                }
                catch (Exception e)
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                    return false;
                }
            }

            return success;
        }

        /// <summary>
        /// Delete the keymap on the stored file.
        /// </summary>
        /// <param name="device">The loaded device's information.</param>
        /// <param name="guid">The <see cref="Guid" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool DeleteKeymap(Contract.Common.Device device, Guid guid)
        {
            var success = false;

            try
            {
                if (guid != Guid.Empty && device != null && _server != null)
                {
                    Keymappings keymappings = new Keymappings
                    {
                        Device = device
                    };

                    if (GetKeymap(ref keymappings))
                    {
                        // The last remaining keymap can never be deleted.
                        if (keymappings != null && keymappings.KeymapList.Count > 1)
                        {
                            var keymappingIndex = keymappings.KeymapList.FindIndex(x => x.Id == guid);
                            if (keymappingIndex >= 0)
                            {
                                keymappings.KeymapList.RemoveAt(keymappingIndex);
                                // After a deletion the keymap before the removed one becomes
                                // active, or the new first keymap when index 0 was removed. For
                                // example, removing index 2 of 4 activates the keymap at index 1.
                                var newKeymappingIndex = keymappingIndex == 0 ? keymappingIndex : keymappingIndex - 1;
                                keymappings.ActiveKeymapId = keymappings.KeymapList[newKeymappingIndex].Id;
                                success = _server.Write(_util.GetFeatureStoragePath(keymappings, keymappings.Profile.ProfileId.ToString()), keymappings.Feature.Id.ToString(), keymappings);
                            }
                        }
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Rename the keymap on the stored file.
        /// </summary>
        /// <param name="device">The loaded device's information.</param>
        /// <param name="item">The <see cref="Keymapping" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool RenameKeymap(Contract.Common.Device device, Keymapping item)
        {
            var success = false;

            try
            {
                if (item != null && device != null && _server != null)
                {
                    Keymappings keymappings = new Keymappings
                    {
                        Device = device
                    };
                    if (GetKeymap(ref keymappings))
                    {
                        if (keymappings != null)
                        {
                            var keymappingsIndex = keymappings.KeymapList.FindIndex(x => x.Id == item.Id);
                            if (keymappingsIndex >= 0)
                            {
                                // The new name is stored as given, with no length or uniqueness
                                // check, unlike the generated names.
                                keymappings.KeymapList[keymappingsIndex].Name = item.Name;
                                success = _server.Write(_util.GetFeatureStoragePath(keymappings, keymappings.Profile.ProfileId.ToString()), keymappings.Feature.Id.ToString(), keymappings);
                            }
                        }
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// Duplicate the keymap on the stored file.
        /// </summary>
        /// <param name="device">The loaded device's information.</param>
        /// <param name="item">The <see cref="Keymapping" /> to use for saving.</param>
        /// <returns>True if success; otherwise false.</returns>
        public virtual bool DuplicateKeymap(Contract.Common.Device device, ref Keymapping item)
        {
            var success = false;

            try
            {
                if (item != null && device != null && _server != null)
                {
                    Keymappings keymappings = new Keymappings
                    {
                        Device = device
                    };
                    if (GetKeymap(ref keymappings))
                    {
                        // A duplicate is refused once eight keymaps exist.
                        if (keymappings != null && keymappings.KeymapList.Count < (int)KeymapSlot.Eight)
                        {
                            var guid = item.Id;
                            var keymappingsIndex = keymappings.KeymapList.FindIndex(x => x.Id == guid);
                            if (keymappingsIndex >= 0)
                            {
                                string newName = keymappings.KeymapList[keymappingsIndex].Name;
                                if (!GenerateDuplicateName(ref newName, keymappings))
                                {
                                    return false;
                                }

                                // The duplicate's Slot is left at its default and its DPAD mode is
                                // not copied. Its MappingList is the same list object as the
                                // source's.
                                var keymapping = new Keymapping
                                {
                                    Name = newName,
                                    Id = Guid.NewGuid(),
                                    MappingList = keymappings.KeymapList[keymappingsIndex].MappingList,
                                };
                                keymappings.KeymapList.Add(keymapping);
                                // The duplicate becomes the active keymap.
                                keymappings.ActiveKeymapId = keymapping.Id;
                                success = _server.Write(_util.GetFeatureStoragePath(keymappings, keymappings.Profile.ProfileId.ToString()), keymappings.Feature.Id.ToString(), keymappings);
                            }
                        }
                    }
                }
                else
                {
                    _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Invalid data.");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {e.Message}");
                return false;
            }

            return success;
        }

        /// <summary>
        /// This interface does not support this method.
        /// </summary>
        /// <param name="item">Not used.</param>
        /// <returns>Always returns a false.</returns>
        public virtual bool Set(Contract.MappingStateLib.MappingState item)
        {
            return false;
        }

        /// <summary>
        /// Generates a default keymap name.
        /// </summary>
        /// <param name="newName">The candidate new keymap name.</param>
        /// <param name="keymappings">The internal keymappings to check for an exiting keymap name.</param>
        /// <param name="slot">The keymap slot requesting a generated name.</param>
        /// <returns>True if success; otherwise false.</returns>
        protected bool GenerateName(ref string newName, Keymappings keymappings, int slot)
        {
            newName = string.Empty;
            if (slot != (int)KeymapSlot.None)
            {
                if (slot >= (int)KeymapSlot.One && slot <= (int)KeymapSlot.Eight)
                {
                    // An explicit valid slot always yields "Keymap N", even if another keymap
                    // already has that name.
                    newName = $"Keymap {slot}";
                    return true;
                }
            }

            // Without a valid slot, "Keymap 1" is tried first, and the counter then rises from 1.
            // So "Keymap 1" is tried twice, and after that come "Keymap 2", "Keymap 3" and so on
            // until a name is not taken.
            var nameIndex = 0;
            if (keymappings == null)
            {
                return false;
            }

            string name = "Keymap 1";
            // Name uniqueness is checked without regard to case.
            while (keymappings.KeymapList.FindIndex(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                name = $"{"Keymap"} {++nameIndex}";
            }

            newName = name;
            if (name.Length > _MAXNAMELENGTH)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Name exceeds maximum character allowed.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates a new duplicate name when duplicated keymap is created.
        /// </summary>
        /// <param name="newName">The candidate new keymap name.</param>
        /// <param name="keymappings">The internal keymappings to check for an exiting keymap name.</param>
        /// <returns>True if success; otherwise false.</returns>
        protected bool GenerateDuplicateName(ref string newName, Keymappings keymappings)
        {
            // Look for the last string in "newName" that matches regex " \(\d+\)".

            // [Character] [Description]
            //          " " Space character.
            //        "\(" Escape sequence followed by an open parenthasis.
            //        "\d" Any digit.
            //          "+" Match the digit repeatedly 1 or more times.
            //        "\)" Escape sequence followed by an close parenthasis.
            //  "(?!...)" Only accept a match that is not followed by another such match.
            //
            // This finds the last portion of the string that is similar to " (0)".
            string alreadyDupedStr = Regex.Match(newName, " \\(\\d+\\)(?!.* \\(\\d+\\))").Value;

            // If a string matches...
            if (alreadyDupedStr.Length > 0)
            {
                // Take the active keymap name and remove the matched string.
                string alreadyDupedReplacedName = newName.Remove(
                    newName.LastIndexOf(alreadyDupedStr),   // Obtain index where last instance of matched string is located.
                    newName.Length - newName.LastIndexOf(   // Obtain the length from the start of the matched string to the end.
                        alreadyDupedStr));

                // The matched string has to exist at the end of the keymap string,
                // and at least one of the matched string has to be substituted.
                if (alreadyDupedReplacedName.Length + alreadyDupedStr.Length == newName.Length)
                {
                    // The trailing " (n)" is removed so that copying "A (2)" produces "A (3)"
                    // rather than "A (2) (1)".
                    newName = alreadyDupedReplacedName;
                    // The base is cut to 32 characters only when a suffix was removed, leaving
                    // room for a new " (n)" within the 64-character limit.
                    if (newName.Length > _MAXNAMELIMIT)
                    {
                        // Trim keymap name to limit total characters when duplicate keymap is created.
                        newName = newName.Substring(0, _MAXNAMELIMIT);
                    }
                }
            }

            // The base name itself is tried first, though it normally matches the source keymap,
            // which is still in the list.
            string name = $"{newName}";
            int nameIndex = 0;

            if (keymappings == null)
            {
                return false;
            }

            // The comparison ignores case. For example, with "A" and "A (1)" already present, the
            // loop tries "A (1)" and then settles on "A (2)".
            while (keymappings.KeymapList.FindIndex(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                name = $"{newName} ({++nameIndex})";
            }

            // A base longer than 64 characters with no " (n)" suffix is never trimmed, so it fails
            // here.
            if (name.Length > _MAXNAMELENGTH)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: Name exceeds maximum character allowed.");
                return false;
            }

            newName = name;
            return true;
        }
    }
}
