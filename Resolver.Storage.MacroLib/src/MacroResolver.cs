/*
 * Keeps an in-memory cache of macros keyed by Guid that mirrors macro files stored through the
 * server writer, and rebuilds it whenever the account raises its pre-load user settings event.
 * Add, delete, set, rename and import change the dictionary and then write or delete the matching
 * file under the macro file path, named by the macro's Guid. Successful adds and deletes, and
 * every import or export, also queue an analytics event through the big-data manager. Imports come
 * from one local file or from a zip of XML macros; a Guid clash gets a fresh Guid, and a used name
 * gets a " (n)" copy name.
 */
namespace Resolver.Storage.MacroLib
{
    using Common.BigData;
    using Common.Internal;
    using Common.MacroLib;
    using Common.BrisaRia.Accounts;
    using Common.Storage;
    using Common.Storage.Basic;
    using Contract.BigDataLib;
    using Contract.MacroLib;
    using Contract.MacroSyn2Lib;
    using Contract.Central;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Linq;

    public class MacroResolver : Common.MacroLib.IDataMacroResolver
    {
        /// <summary>
        /// Key under which the macro shortcut object is read and written in the app-settings
        /// location.
        /// </summary>
        public static readonly string MACRO_SHORTCUT = "MacroShortcutKey";

        private readonly ITextLogger _logger;
        private readonly Utility _util;
        private readonly IServerWriter _server;
        private readonly ILocalWriter _local;
        private readonly BigDataManager _bigDataManager;
        /// <summary>
        /// Cache of macros keyed by Guid; as a ConcurrentDictionary each single read, add or remove
        /// is atomic, but the ContainsKey-then-act sequences used below are not one atomic step.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Macro> _macros;
        private readonly IAccounts _account;

        public MacroResolver(ITextLogger logger, IServerWriter server, ILocalWriter local, Utility util, BigDataManager bigDataManager, IAccounts account)
        {
            _logger = logger;
            _server = server;
            _local = local;
            _util = util;
            _bigDataManager = bigDataManager;
            _account = account;

            _macros = new ConcurrentDictionary<Guid, Macro>();

            // The cache stays empty until the account raises this event; each raise then reloads
            // it from storage.
            _account.OnPreLoadUserSettings += new OnUserSettingsChangedDelegate(_account_OnPreLoadUserSettings);
        }

        private void _account_OnPreLoadUserSettings(UserSettingsChangedEnum status)
        {
            LoadMacros();
        }

        #region Private functions
        /// <summary>
        /// Clears first so a reload does not keep macros from an earlier load; an empty macro path
        /// or a failed listing leaves the cache empty.
        /// </summary>
        private void LoadMacros()
        {
            _macros.Clear();

            var file = _util.GetMacroFilePath();
            if (String.IsNullOrEmpty(file))
            {
                return;
            }

            var list = new List<string>();
            if (!_server.ReadFiles(file, ref list))
            {
                return;
            }

            foreach (var f in list)
            {
                // A file's base name is the macro Guid it was written under, so names that fail
                // the check are logged and skipped.
                if (!_util.IsValid(Path.GetFileNameWithoutExtension(f)))
                {
                    _logger.Error("Encountered invalid guid during LoadMacros.");
                    continue;
                }
                var macro = new Macro();
                if (_server.Read(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f), ref macro))
                {
                    // When two files hold the same Guid, the first one read stays cached and the
                    // later one is only logged.
                    if(!_macros.TryAdd(macro.Guid, macro))
                    {
                        _logger.Error(String.Format("Failed to add macro: {0}", macro.Name));
                    }
                }
            }
        }

        #endregion

        #region Public funtions

        /// <summary>
        /// Returns false with a log if the Guid fails the validity check or is already cached; the
        /// big-data event is recorded only when the file write returns true.
        /// </summary>
        public virtual bool Add(Macro item)
        {
            var ret = false;
            // item validity check
            if (!_util.IsValid(item.Guid.ToString()))
            {
                _logger.Error("Encountered invalid guid during Add.");
                return ret;
            }

            if (!_macros.ContainsKey(item.Guid))
            {
                if (_macros.TryAdd(item.Guid, item))
                {
                    ret = _server.Write(_util.GetMacroFilePath(), item.Guid.ToString(), item);

                    if (ret)
                    {
                        AddToBigData(item, ActionEnum.AddMacro);
                    }
                }
                else
                {
                    _logger.Error(String.Format("Failed to add macro: {0}", item.Name));
                    ret = false;
                }

                return ret;
            }

            _logger.Error("Macro {0} already exists!", item.Name);
            return ret;
        }

        /// <summary>
        /// Removes the cache entry first, then deletes the file named by the Guid; an unknown Guid
        /// logs and returns false.
        /// </summary>
        public virtual bool Delete(Macro item)
        {
            Macro removed;
            if (_macros.ContainsKey(item.Guid) && _macros.TryRemove(item.Guid, out removed))
            {
                var ret = _server.Delete(_util.GetMacroFilePath(), item.Guid.ToString());
                if(ret)
                {
                    AddToBigData(item, ActionEnum.DeleteMacro);
                }
                return ret;
            }

            _logger.Error("Macro {0} not found!", item.Name);
            return false;

        }

        /// <summary>
        /// The cache is cleared whether or not the folder deletion succeeded, and no big-data
        /// events are recorded.
        /// </summary>
        public virtual bool DeleteAll()
        {
            var ret = _server.DeleteFolder(_util.GetMacroFilePath());
            _macros.Clear();

            if (!ret)
            {
                _logger.Error("Failed to delete all macro");
            }

            return ret;
        }

        /// <summary>
        /// Only item.Guid is used as the lookup key; on success the caller's reference is replaced
        /// by the cached instance itself, so later edits to it change the cached macro.
        /// </summary>
        public virtual bool Get(ref Macro item)
        {
            if (_macros.ContainsKey(item.Guid))
            {
                var existing = new Macro();
                if (_macros.TryGetValue(item.Guid, out existing))
                {
                    item = existing;
                    return true;
                }
            }
            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        /// <summary>
        /// Indexes a snapshot of the dictionary's values, whose order is the dictionary's
        /// enumeration order rather than insertion order; with 3 macros, index 2 returns the third
        /// snapshot entry and index 3 logs and returns false.
        /// </summary>
        public virtual bool Get(int index, ref Macro item)
        {
            if (_macros.Count > index)
            {
                var temp = new List<Macro>(_macros.Values);
                item = temp[index];
                return true;
            }

            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        /// <summary>
        /// Copies only Name, Guid and Type into the caller's object instead of handing out the
        /// cached instance, so the caller's edits do not reach the cache.
        /// </summary>
        public virtual bool GetNameId(ref Macro item)
        {
            if (_macros.ContainsKey(item.Guid))
            {
                var existing = new Macro();
                if (_macros.TryGetValue(item.Guid, out existing))
                {
                    item.Name = existing.Name;
                    item.Guid = existing.Guid;
                    item.Type = existing.Type;
                    return true;
                }
            }
            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        /// <summary>
        /// Same copy of Name, Guid and Type as above, picked by position in a snapshot of the
        /// cached values.
        /// </summary>
        public virtual bool GetNameId(int index, ref Macro item)
        {
            if (_macros.Count > index)
            {
                var temp = new List<Macro>(_macros.Values);
                item.Name = temp[index].Name;
                item.Guid = temp[index].Guid;
                item.Type = temp[index].Type;
                return true;
            }

            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        public int NumMacros()
        {
            return _macros.Count;
        }

        /// <summary>
        /// Only the name is taken from item; it is set on the cached instance, and Set then
        /// rewrites that macro's file.
        /// </summary>
        public virtual bool Rename(Macro item)
        {
            if (_macros.ContainsKey(item.Guid))
            {
                var existing = new Macro();
                if (_macros.TryGetValue(item.Guid, out existing))
                {
                    existing.Name = item.Name;
                    return Set(existing);
                }
            }

            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        /// <summary>
        /// Replaces the whole cached entry and rewrites its file, but only for a Guid already
        /// cached; no big-data event is recorded here.
        /// </summary>
        public virtual bool Set(Macro item)
        {
            if (_macros.ContainsKey(item.Guid))
            {
                _macros[item.Guid] = item;
                return _server.Write(_util.GetMacroFilePath(), item.Guid.ToString(), item);
            }

            _logger.Error("Macro {0} not found!", item.Name);
            return false;
        }

        /// <summary>
        /// Returns null for an empty path, an unreadable file or an invalid Guid; otherwise returns
        /// the macro only if the server write returns true.
        /// </summary>
        public virtual Macro ImportMacro(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }

            Macro macro = new Macro();
            if (_local.Read(path, ref macro))
            {
                // item validity check
                if (!_util.IsValid(macro.Guid.ToString()))
                {
                    _logger.Error("Encountered invalid guid during ImportMacro");
                    return null;
                }

                // check for existing item
                if (_macros.ContainsKey(macro.Guid))
                {
                    var temp = new Macro();
                    if(_macros.TryGetValue(macro.Guid, out temp))
                    {
                        // A fresh Guid gives the import its own file instead of overwriting the
                        // existing macro's file.
                        macro.Guid = Guid.NewGuid();

                        if(IsDuplicatedName(macro.Name))
                        {
                            macro.Name = GetNewCopiedName(macro.Name);
                        }
                    }

                }
                if (!_macros.TryAdd(macro.Guid, macro))
                {
                    _logger.Error(string.Format("Failed to add macro {0}", macro.Guid));
                }
                bool ret = _server.Write(_util.GetMacroFilePath(), macro.Guid.ToString(), macro);
                AddToBigData(macro, ActionEnum.ImportMacro);
                if (ret)
                {
                    return macro;
                }
            }

            return null;
        }

        /// <summary>
        /// Extracts the archive into a temp folder named after it and reads every file in its
        /// "Macros" subfolder; unlike ImportMacro no Guid validity check is made, and the write
        /// result is ignored. Any exception ends the loop, is logged, and the macros converted so
        /// far are returned.
        /// </summary>
        public virtual List<Macro> ImportSynapse2Macro(string path)
        {
            List<Macro> macros = new List<Macro>();
            try
            {
                string folderName = System.IO.Path.GetFileNameWithoutExtension(path);
                string extractPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), folderName);
                string macroPath = System.IO.Path.Combine(extractPath, "Macros");
                // ZipFile.ExtractToDirectory throws when a target file already exists, so an
                // earlier extraction of the same archive is removed first.
                if (System.IO.Directory.Exists(macroPath))
                    System.IO.Directory.Delete(extractPath, true);

                System.IO.Compression.ZipFile.ExtractToDirectory(path, extractPath);

                string[] fileEntries = System.IO.Directory.GetFiles(macroPath);
                foreach (string fileName in fileEntries)
                {
                    XmlSerializer Ser = new XmlSerializer(typeof(MacroSyn2));
                    MacroSyn2 x;
                    using (FileStream MacroFile = new FileStream(fileName, FileMode.Open))
                    using (XmlReader reader = XmlReader.Create(MacroFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        x = (MacroSyn2)Ser.Deserialize(reader);
                    }
                    Macro macro = x.ConvertToMacro();

                    // check for existing item
                    if (_macros.ContainsKey(macro.Guid))
                    {
                        var temp = new Macro();
                        if (_macros.TryGetValue(macro.Guid, out temp))
                        {
                            macro.Guid = Guid.NewGuid();

                            if (IsDuplicatedName(macro.Name))
                            {
                                macro.Name = GetNewCopiedName(macro.Name);
                            }
                        }

                    }
                    macros.Add(macro);
                    if (!_macros.TryAdd(macro.Guid, macro))
                    {
                        _logger.Error(string.Format("Failed to add macro {0}", macro.Guid));
                    }
                    _server.Write(_util.GetMacroFilePath(), macro.Guid.ToString(), macro);
                    AddToBigData(macro, ActionEnum.ImportMacro);
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error("ImportSynapse2Macro {0} exception: {1}", path, ex.Message);
            }
        return macros;
        }

        /// <summary>
        /// Writes the cached macro to a local path; an empty path or an uncached Guid returns false
        /// without writing.
        /// </summary>
        public virtual bool ExportMacro(Guid guid, string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            if (_macros.ContainsKey(guid))
            {
                Macro macro = new Macro();
                if (_macros.TryGetValue(guid, out macro))
                {
                    AddToBigData(macro, ActionEnum.ImportMacro);
                    return _local.Write(path, macro);
                }
            }

            return false;
        }

        /// <summary>
        /// Only the macro's name and Guid go into the live-mode event, which is handed to the
        /// big-data manager's cache.
        /// </summary>
        private void AddToBigData (Macro item, ActionEnum actionID)
        {
            MacroData mdat = new MacroData(item.Name, item.Guid);

            BigDataEvent<MacroData> bde = new BigDataEvent<MacroData>(ModeEnum.Live, 
                                                            NamespaceEnum.Welbevia, 
                                                            actionID,
                                                            mdat
                                                            );

            _bigDataManager.SaveToCache(bde);
        }

        /// <summary>
        /// Stores the shortcut under MACRO_SHORTCUT at the app-settings path; false when the path
        /// is empty, the server writer is null or the write fails.
        /// </summary>
        public virtual bool SetMacroShortcut(MacroShortcut item)
        {
            var path = _util.GetAppSettings();
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            if (_server != null && _server.Write(path, MACRO_SHORTCUT, item))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors SetMacroShortcut, reading from the same path and key into item.
        /// </summary>
        public virtual bool GetMacroShortcut(ref MacroShortcut item)
        {
            var path = _util.GetAppSettings();
            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            if (_server != null && _server.Read(path, MACRO_SHORTCUT, ref item))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the lowest "Macro n" with n from 1 that no cached macro uses; with "Macro 1" and
        /// "Macro 3" cached it yields "Macro 2". With k macros at most k+1 names are tried, so the
        /// loop ends and true is returned.
        /// </summary>
        public virtual bool GetNewName(ref string name)
        {
            var list = new List<Macro>(_macros.Values);

            var i = 1;
            while (true)
            {
                var newName = string.Format("Macro {0}", i);
                if (list.FindIndex(m => m.Name == newName) == -1)
                {
                    name = newName;
                    return true;
                }
                i++;
            }
        }

		/// <summary>
		/// Exact, case-sensitive comparison against a snapshot of the cached names.
		/// </summary>
		private bool IsDuplicatedName(string name)
		{
            var list = new List<Macro>(_macros.Values);
            if(list.FirstOrDefault(m => m.Name == name) != null)
            {
                return true;
            }

            return false;
        }

        private string GetNewCopiedName(string targetName)
        {
            // The negative lookahead makes the match the last " (digits)" group in the name; in
            // "Report (2) x" that is " (2)".
            string currentIndex = Regex.Match(targetName, @" \(\d+\)(?!.* \(\d+\))").Value;
            string nameWithoutAffixIndex;

            if (currentIndex.Length > 0)
            {
                nameWithoutAffixIndex = targetName.Remove(targetName.LastIndexOf(currentIndex), targetName.Length - targetName.LastIndexOf(currentIndex));
                // The removal cuts from the match to the end, so the lengths add up only when the
                // suffix ended the name; "Report (2) x" keeps its full name as the base, while
                // "Report (2)" becomes "Report".
                if ((nameWithoutAffixIndex.Length + currentIndex.Length) == targetName.Length)
                {
                    targetName = nameWithoutAffixIndex;

                    // A base longer than 32 characters is cut to its first 32 before the counter
                    // is appended.
                    if (targetName.Length > 32)
                    {
                        targetName = targetName.Substring(0, 32);
                    }
                }
            }

            // Tries " (1)", " (2)" and so on; with "Report" and "Report (1)" cached, importing
            // "Report (1)" strips to "Report", finds "Report (1)" taken and returns "Report (2)".
            var i = 1;
            while (true)
            {
                var newName = string.Format("{0} ({1})", targetName, i);
                if (!IsDuplicatedName(newName))
                {
                    return newName;
                }
                i++;
            }
        }
        #endregion
    }
}
