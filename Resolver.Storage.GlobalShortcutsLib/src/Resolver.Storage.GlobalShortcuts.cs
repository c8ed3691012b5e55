/*
 * Keeps an in-memory list of global shortcuts, each a modifier plus a mapping key identified by a
 * Guid, and mirrors each change to a server store under the path from _util.GetGlobalShortcuts().
 * The list is rebuilt from that store whenever the account raises OnPreLoadUserSettings. While
 * rebuilding, stored files whose names fail _util.IsValid are skipped, and entries that repeat an
 * earlier Guid or modifier/key pair are deleted. Add, Update and Delete change the list first and
 * then write or delete the entry named by the shortcut's Guid. Get methods hand out clones, and
 * the package registers the resolver as a singleton.
 */
using Common.Configurator;
using Common.GlobalShortcutsLib;
using Common.Internal;
using Common.BrisaRia.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.Central;
using Contract.Common;
using Contract.GlobalShortcutsLib;
using Contract.MappingsLib;
using SimpleInjector;
using SimpleInjector.Packaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Resolver.Storage.GlobalShortcutsLib
{
    public class GlobalShortcutsResolver : IDataGlobalShortcuts
    {
        private readonly ITextLogger _logger;
        private readonly Utility _util;
        private readonly IServerWriter _server;
        private readonly ILocalWriter _local;
        private readonly IAccounts _account;

        /// <summary>
        /// Replaced wholesale on each reload; _lock is taken only in UnloadGlobalShortcuts.
        /// </summary>
        private GlobalShortcuts _globalShortcuts;
        private object _lock = new object();

        /// <summary>
        /// The list starts empty and is filled only once the account raises OnPreLoadUserSettings,
        /// which triggers LoadGlobalShortcuts.
        /// </summary>
        public GlobalShortcutsResolver(ITextLogger logger, Utility util, IServerWriter server, ILocalWriter local, IFeatureManager manager, IAccounts account)
        {
            _logger = logger;
            _util = util;
            _server = server;
            _local = local;
            _account = account;
            _globalShortcuts = new GlobalShortcuts();
            _account.OnPreLoadUserSettings += _account_OnPreLoadUserSettings;
        }

        /// <summary>
        /// Every status value leads to the same full reload.
        /// </summary>
        private void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            LoadGlobalShortcuts();
        }

        /// <summary>
        /// Returns false on null, on an invalid mapping, or on a clash with an existing Guid or
        /// modifier/key pair; otherwise stores the shortcut and persists it.
        /// </summary>
        public bool Add(GlobalShortcut shortcut)
        {
            if (shortcut == null)
                return false;

            var isError = false;

            // Invalidate same shortcut
            foreach (var gs in _globalShortcuts.GlobalShortcutList)
            {
                // Two shortcuts clash when both the modifier and the mapping key match, even if
                // their Guids differ.
                if (gs.Modifier.Equals(shortcut.Modifier) && gs.Mapping.IsSameKey(shortcut.Mapping))
                    isError = true;
                if (isError)
                    _logger.Error("Add: Modifier and mapping key already in the list.");
            }

            // Invalidate existing GUIDs
            if (!shortcut.Guid.Equals(Guid.Empty))
            {
                // An empty Guid skips this check because a fresh one is assigned below.
                if (_globalShortcuts.GlobalShortcutList.Any(x => x.Guid.Equals(shortcut.Guid)))
                {
                    isError = true;
                    _logger.Error($"Add: {shortcut.Guid} already in the list.");
                }
            }

            // Invalidate Mapping value
            if (shortcut.Mapping == null || shortcut.Mapping.MappingGroup == MappingGroup.Invalid)
            {
                _logger.Error($"Add: Invalid Mapping value.");
                return false;
            }

            // Mapping validity is checked before the clash flag, so an invalid mapping returns
            // with its own message.
            if (isError)
            {
                _logger.Error($"Add: Same input already found in the list.");
                return false;
            }

            // The caller's object itself receives the new Guid and is the one stored in the list,
            // so it is not a copy.
            if (shortcut.Guid.Equals(Guid.Empty))
                shortcut.Guid = Guid.NewGuid();

            _globalShortcuts.GlobalShortcutList.Add(shortcut);
            // Add returns true whatever SaveToAccount returns.
            SaveToAccount(shortcut);

            _logger.Debug($"Successfully updated GlobalShortcuts");

            return true;
        }

        /// <summary>
        /// Matches on Guid only; the argument's other fields do not matter.
        /// </summary>
        public bool Delete(GlobalShortcut shortcut)
        {
            var index = _globalShortcuts.GlobalShortcutList.FindIndex(x => x.Guid.Equals(shortcut.Guid));
            if (index >= 0)
            {
                _globalShortcuts.GlobalShortcutList.RemoveAt(index);
                DeleteFromAccount(shortcut);

                _logger.Debug($"Successfully updated GlobalShortcuts");

                return true;
            }

            _logger.Error("Delete: input not found.");

            return false;
        }

        /// <summary>
        /// Returns a clone of the held collection rather than the collection itself.
        /// </summary>
        public virtual bool Get(ref GlobalShortcuts item)
        {
            item = _globalShortcuts.Clone();

            return item != null;
        }

        /// <summary>
        /// The Guid string is the entry name under the shortcuts path; nothing is written and false
        /// is returned when the path is empty or that string fails IsValid.
        /// </summary>
        bool SaveToAccount(GlobalShortcut gs)
        {
            var path = _util.GetGlobalShortcuts();
            if (path.Equals(String.Empty) || !_util.IsValid(gs.Guid.ToString()))
                return false;

            return _server.Write(path, gs.Guid.ToString(), gs);
        }

        /// <summary>
        /// Uses the same path and Guid-string naming as SaveToAccount, so it removes exactly the
        /// entry that method wrote.
        /// </summary>
        bool DeleteFromAccount(GlobalShortcut gs)
        {
            var path = _util.GetGlobalShortcuts();
            if (path.Equals(String.Empty) || !_util.IsValid(gs.Guid.ToString()))
                return false;

            return _server.Delete(path, gs.Guid.ToString());
        }

        /// <summary>
        /// An empty path leaves the current list untouched.
        /// </summary>
        void LoadGlobalShortcuts()
        {
            var path = _util.GetGlobalShortcuts();
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                var gs = new GlobalShortcuts();
                // If reading fails, gs is still the empty instance created above, so the list
                // becomes empty rather than keeping old entries.
                if (!ReadGlobalShortcuts(path, ref gs))
                    _logger.Error("LoadGlobalShortcuts: Failed to load global shortcuts.");

                _globalShortcuts = gs.Clone();
            }
            catch (Exception ex)
            {
                // An exception leaves _globalShortcuts as it was before the call.
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }
        }

        void UnloadGlobalShortcuts(Device device)
        {
            try
            {
                // Clears nothing when device is null, even if the list holds entries.
                if (device == null || _globalShortcuts == null)
                    return;

                lock (_lock)
                {
                    _globalShortcuts.GlobalShortcutList.Clear();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns false without replacing gs when the server or gs is null, when ReadFiles fails,
        /// or when an exception is caught.
        /// </summary>
        bool ReadGlobalShortcuts(string path, ref GlobalShortcuts gs)
        {
            try
            {
                if (_server == null || gs == null)
                    return false;

                var readGS = new GlobalShortcuts();
                var existingFiles = new List<string>();

                if (!_server.ReadFiles(path, ref existingFiles))
                    return false;

                foreach (var filePath in existingFiles)
                {
                    // Entry names are Guid strings, as SaveToAccount writes them, so the file name
                    // without extension is validated the same way.
                    if (!_util.IsValid(Path.GetFileNameWithoutExtension(filePath)))
                    {
                        _logger.Error($"Encountered invalid guid during {nameof(ReadGlobalShortcuts)}.");
                        continue;
                    }

                    var item = new GlobalShortcut();
                    // Reads by directory and base name, mirroring the path-plus-Guid naming used
                    // for writes.
                    if (_server.Read(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath), ref item))
                    {
                        // For example, two files with different Guids but the same modifier and
                        // key: whichever ReadFiles lists first is kept and the later one is
                        // deleted from the server.
                        if (readGS.GlobalShortcutList.Any(x => x.Guid.Equals(item.Guid) || x.Modifier.Equals(item.Modifier) && x.Mapping.IsSameKey(item.Mapping)))    // Guard against duplicate entries
                        {
                            _logger.Error("Duplicate entry!");
                            _server.Delete(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));
                        }
                        else
                            readGS.GlobalShortcutList.Add(item);
                    }
                }

                gs = readGS.Clone();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Leaves shortcut unchanged and returns false when no entry has this id.
        /// </summary>
        public bool Get(Guid id, ref GlobalShortcut shortcut)
        {
            if (_globalShortcuts != null)
            {
                var target = _globalShortcuts.GlobalShortcutList.FirstOrDefault(x => x.Guid.Equals(id));
                if (target != null)
                {
                    shortcut = target.Clone();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Succeeds only when id exists, updatedShortcut carries the same Guid, and no other entry
        /// uses its modifier/key pair.
        /// </summary>
        public bool Update(Guid id, GlobalShortcut updatedShortcut)
        {
            if (updatedShortcut == null)
                return false;

            GlobalShortcut old = new GlobalShortcut();
            if (Get(id, ref old))
            {
                if (old.Guid.Equals(updatedShortcut.Guid))
                {
                    var index = _globalShortcuts.GlobalShortcutList.FindIndex(x => x.Guid.Equals(id));
                    if (index >= 0)
                    {
                        // The entry being replaced is excluded by Guid, so keeping its own
                        // modifier and key does not count as a clash.
                        var guidExist = 0;
                        foreach (var gs in _globalShortcuts.GlobalShortcutList)
                            if (!gs.Guid.Equals(id) && gs.Modifier.Equals(updatedShortcut.Modifier) && gs.Mapping.IsSameKey(updatedShortcut.Mapping))
                                guidExist++;

                        // The old entry itself is not counted, so 1 or more means another shortcut
                        // already uses this combination.
                        if (guidExist == 0)
                        {
                            // Stores the caller's object in place of the old entry, not a clone.
                            _globalShortcuts.GlobalShortcutList[index] = updatedShortcut;
                            SaveToAccount(updatedShortcut);
                            return true;
                        }
                        else
                            _logger.Error("Update: Invalid updated Shortcut.");
                    }
                }
                else
                    _logger.Error("Update: Guid mismatch");
            }

            return false;
        }
    }

    public class GlobalShortcutsResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // Singleton lifestyle gives one shared list and a single subscription to the account
            // event.
            container.Register<IDataGlobalShortcuts, GlobalShortcutsResolver>(Lifestyle.Singleton);
        }
    }
}
