/*
 * Drives a list of macros for a WPF view. It loads macro names from a macro service on a
 * background thread, builds one view model per macro with its device mappings and matching default
 * mappings, and keeps the list sorted by name as macros are added, renamed, duplicated, imported
 * or deleted. Clashing names get " (n)" suffixes. A global shortcut is read from the service at
 * start, rebuilt as a HotKey whenever the record options panel closes, and written back only after
 * the ShortcutDescription setter has changed it. Pressing that shortcut replays the selected macro
 * with the current delay and movement settings, and all list and selection state lives in a
 * MacroListModel that the bound properties forward to.
 */
using Welbevia.Macros.Common.Clients;
using MacroClient = Ixtelin.Welbevia.Common.MacroClient;
using Welbevia.Macros.Common.Log;
using Welbevia.Macros.Common.MVVM;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Plugins.Macro;
using Welbevia.Macros.Plugins.Macro.EventViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;

namespace Welbevia.Macros.Plugins.MacroList
{
    /// <summary>
    /// Bound view model; events from InternalEvents and EventDelegates reach it through handlers
    /// subscribed in the constructor.
    /// </summary>
    public class MacroListViewModel : ObservableObject
    {
        private MacrosLog logger;
        /// <summary>
        /// Backing store for every bound property except IsRecordOptionsOpen; the properties read
        /// and write it directly.
        /// </summary>
        private MacroListModel macroListM;
        private MacroClient macroClient;
        /// <summary>
        /// Current global shortcut; null when neither a key nor a modifier is set. SetShortcutKey
        /// disposes it before replacing it.
        /// </summary>
        private HotKey hotKey;
        private bool isRecordOptionsOpen;
        /// <summary>
        /// Set only by the ShortcutDescription setter and cleared by SetShortcutKey, so the service
        /// is written to only after a user edit, never after LoadShortcutKey.
        /// </summary>
        private bool isShortcutModified;

        public MacroListViewModel()
        {
            logger = new MacrosLog();
            macroListM = new MacroListModel();
            macroClient = new MacroClient();

            // The list load returns at once and fills Macros later on the UI thread; the shortcut
            // is loaded before SetShortcutKey so the HotKey is built from the stored values.
            GetMacroList();
            LoadShortcutKey();
            SetShortcutKey();
            InternalEvents.OnValidateEditedName += InternalEvents_OnValidateEditedName;
            InternalEvents.OnMacroRenamedEvent += InternalEvents_OnMacroRenamedEvent;
            InternalEvents.OnUpdateLocalizationEvent += InternalEvents_OnUpdateLocalizationEvent;
            EventDelegates.OnRegisterShortcut += EventDelegates_OnRegisterShortcut;
            EventDelegates.OnUnregisterShortcut += EventDelegates_OnUnregisterShortcut;
            EventDelegates.OnRefreshBindings += EventDelegates_OnRefreshBindings;
        }

        private void EventDelegates_OnRegisterShortcut()
        {
            this.RegisterHotkeyExecute();
        }

        private void EventDelegates_OnUnregisterShortcut()
        {
            this.UnregisterHotkeyExecute();
        }

        private void EventDelegates_OnRefreshBindings()
        {
            GetMacroList();
        }

        /// <summary>
        /// Returns an edited name unchanged, or with the first free " (n)" suffix when a macro
        /// already has that exact name; e.g. "Jump" with "Jump" and "Jump (1)" taken becomes "Jump
        /// (2)".
        /// </summary>
        private string InternalEvents_OnValidateEditedName(string name)
        {
            if (IsDuplicatedName(name))
            {
                name = GetNewCopiedName(name);
            }

            return name;
        }

        private void InternalEvents_OnMacroRenamedEvent(Guid macroGuid, string newMacroName)
        {
            // Finds the renamed macro by Guid; an unknown Guid leaves the list untouched.
            int currIndex = -1;
            for (int i = 0; i < macroListM.Macros.Count; i++)
            {
                if (macroListM.Macros[i].Guid == macroGuid)
                {
                    currIndex = i;
                    break;
                }
            }

            if (currIndex == -1)
            {
                return;
            }

            // Finds the first macro whose name sorts after the new name and moves the renamed one
            // there. When it moves down, taking it out first shifts later items up by one, hence
            // targetIndex - 1: with [A, C, E], renaming A to D stops at E (index 2), and Move(0,
            // 1) gives [C, D, E].
            int targetIndex = 0;
            for (; targetIndex < macroListM.Macros.Count; targetIndex++)
            {
                if (macroListM.Macros[targetIndex].Name.CompareTo(newMacroName) > 0)
                {
                    if (currIndex > targetIndex)
                    {
                        macroListM.Macros.Move(currIndex, targetIndex);
                    }
                    else if (currIndex < targetIndex)
                    {
                        macroListM.Macros.Move(currIndex, targetIndex - 1);
                    }
                    break;
                }
            }

            // No name sorts after the new one, so the macro goes to the end.
            if (targetIndex >= macroListM.Macros.Count)
            {
                macroListM.Macros.Move(currIndex, macroListM.Macros.Count - 1);
            }

            InternalEvents.ScrollToMacro();
        }

        /// <summary>
        /// Re-raises these three so bindings re-read them after the display language changes.
        /// </summary>
        private void InternalEvents_OnUpdateLocalizationEvent()
        {
            RaisePropertyChanged(nameof(DelayType));
            RaisePropertyChanged(nameof(FixedDelay));
            RaisePropertyChanged(nameof(MovementType));
        }

        /// <summary>
        /// Asks the service for the stored shortcut; when the call fails or both key and modifier
        /// are zero the model keeps its values. Assigning through the properties raises change
        /// notifications but leaves isShortcutModified false.
        /// </summary>
        private void LoadShortcutKey()
        {
            int shortcutKey = 0;
            int modifier = 0;
            bool isExtended = false;
            if (macroClient.GetMacroShortcut(ref shortcutKey, ref modifier, ref isExtended))
            {
                if (shortcutKey == 0 && modifier == 0)
                {
                    return;
                }
                else
                {
                    ShortcutKey = shortcutKey;
                    Modifier = modifier;
                    IsExtended = isExtended;
                }
            }
        }

        private void SetShortcutKey()
        {
            // The previous HotKey is disposed before a new one is made, so at most one exists at a
            // time.
            if (hotKey != null)
            {
                hotKey.Dispose();
                hotKey = null;
            }

            // A zero key with a zero modifier means no shortcut, and hotKey stays null.
            if (ShortcutKey != 0 || Modifier != 0)
            {
                // Set the new hotkey
                hotKey = new HotKey(ShortcutKey, Modifier, OnHotKeyHandler, true);
            }

            // The flag is cleared before the service call; the values sent are those last stored
            // by the ShortcutDescription setter.
            if (isShortcutModified)
            {
                isShortcutModified = false;
                macroClient.SetMacroShortcut(ShortcutKey, Modifier, IsExtended);
            }
        }

        #region UI Bindings
        /// <summary>
        /// This setter and the IsExtended and Modifier setters also raise ShortcutDescription, so
        /// bindings to the description re-read it.
        /// </summary>
        public int ShortcutKey
        {
            get
            {
                return macroListM.ShortcutKey;
            }
            set
            {
                macroListM.ShortcutKey = value;
                RaisePropertyChanged(nameof(ShortcutKey));
                RaisePropertyChanged(nameof(ShortcutDescription));
            }
        }

        public bool IsExtended
        {
            get
            {
                return macroListM.IsExtended;
            }
            set
            {
                macroListM.IsExtended = value;
                RaisePropertyChanged(nameof(IsExtended));
                RaisePropertyChanged(nameof(ShortcutDescription));
            }
        }

        public int Modifier
        {
            get
            {
                return macroListM.Modifier;
            }
            set
            {
                macroListM.Modifier = value;
                RaisePropertyChanged(nameof(Modifier));
                RaisePropertyChanged(nameof(ShortcutDescription));
            }
        }

        /// <summary>
        /// Takes a whitespace-separated "key isExtended modifier" string; e.g. "30 True 6" gives
        /// key 30, extended true and modifier 6. A part that fails to parse becomes 0 or false.
        /// </summary>
        public string ShortcutDescription
        {
            set
            {
                try
                {
                    // Split() with no arguments splits on any whitespace. A null value or fewer
                    // than three parts throws here or at the indexing below; the catch logs it,
                    // and the model is left unchanged because every assignment comes after the
                    // parsing.
                    string[] shortcutDescriptions = value.Split();
                    int shortcutKey = 0;
                    bool isExtended = false;
                    int modifier = 0;
                    int.TryParse(shortcutDescriptions[0], out shortcutKey);
                    bool.TryParse(shortcutDescriptions[1], out isExtended);
                    int.TryParse(shortcutDescriptions[2], out modifier);
                    // Writes the model directly instead of through the ShortcutKey, IsExtended and
                    // Modifier setters, so only ShortcutDescription is notified. Marking the
                    // shortcut modified defers the HotKey rebuild and the service write to
                    // SetShortcutKey.
                    macroListM.ShortcutKey = shortcutKey;
                    macroListM.IsExtended = isExtended;
                    macroListM.Modifier = modifier;
                    isShortcutModified = true;
                    RaisePropertyChanged(nameof(ShortcutDescription));
                }
                catch (Exception e)
                {
                    logger.Warn(string.Format("MacroListViewModel - ShortcutDescription: ({0})", e.Message));
                }
            }
            get
            {
                return macroListM.ShortcutDescription;
            }
        }

        /// <summary>
        /// While true, OnHotKeyHandler ignores the shortcut. Setting it false rebuilds the HotKey
        /// and saves any edited shortcut; either way the selected macro re-raises its IsSequence
        /// notification.
        /// </summary>
        public bool IsRecordOptionsOpen
        {
            get
            {
                return isRecordOptionsOpen;
            }
            set
            {
                isRecordOptionsOpen = value;
                if (!isRecordOptionsOpen)
                {
                    SetShortcutKey();
                }

                if (SelectedMacro != null)
                {
                    SelectedMacro.RaisePropertyChanged_IsSequence();
                }

                RaisePropertyChanged(nameof(IsRecordOptionsOpen));
            }
        }

        /// <summary>
        /// Clears Macros on the calling thread, then reads names and mappings from the services on
        /// a new thread so the UI is not blocked. The view models are built in a BeginInvoke on the
        /// application dispatcher because Macros is bound to the UI.
        /// </summary>
        public void GetMacroList()
        {
            Macros.Clear();

            new Thread(() =>
            {
                List<Contract.MacroLib.Macro> data = macroClient.GetAllNameId();
                List<Contract.MappingsLib.Mappings> mappingsList = GetMappingsList(data);
                List<Contract.KeymappingsLib.Keymappings> keymappingsList = GetKeymappingsList(data);
                Dictionary<long, Contract.MappingsLib.Mappings> defaultMappingList = GetDefaultMappingList(mappingsList, keymappingsList);

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Each name is checked against the macros added so far, so a second "Macro 1"
                    // from the service is shown as "Macro 1 (1)".
                    foreach (Contract.MacroLib.Macro macro in data)
                    {
                        string name = macro.Name;
                        if (IsDuplicatedName(name))
                        {
                            name = GetNewCopiedName(name);
                        }

                        Plugins.Macro.MacroViewModel macroViewModel = new Plugins.Macro.MacroViewModel(macro.Guid, name, mappingsList, defaultMappingList);
                        Macros.Add(macroViewModel);
                    }

                    // Replaces the collection with a sorted copy; the Macros setter raises the
                    // change so bindings pick up the new instance. OrderBy uses the default string
                    // comparer, the same ordering as the CompareTo calls used for later
                    // insertions.
                    Macros = new ObservableCollection<Plugins.Macro.MacroViewModel>(Macros.OrderBy(m => m.Name));
                }));
            }).Start();
        }

        /// <summary>
        /// For each macro and each device/profile entry, builds a copy holding only the non-default
        /// mappings in the Macro group whose MacroGroup.Id equals that macro's Guid. Copies with no
        /// such mapping are dropped, so the result has at most one entry per macro and entry pair;
        /// e.g. 3 macros and 2 entries give up to 6.
        /// </summary>
        private List<Contract.MappingsLib.Mappings> GetMappingsList(List<Contract.MacroLib.Macro> data)
        {
            List<Contract.MappingsLib.Mappings> emptyMacroMappings = new List<Contract.MappingsLib.Mappings>();
            List<Contract.MappingsLib.Mappings> mappingsList = new MappingsClient().GetAll();
            foreach (Contract.MacroLib.Macro macro in data)
            {
                foreach (Contract.MappingsLib.Mappings mappings in mappingsList)
                {
                    // Only Device and Profile are copied; the matching Mapping objects added below
                    // are shared with the source, not cloned.
                    Contract.MappingsLib.Mappings targetMappings = new Contract.MappingsLib.Mappings();
                    targetMappings.Device = mappings.Device;
                    targetMappings.Profile = mappings.Profile;

                    foreach (Contract.MappingsLib.Mapping mapping in mappings.MappingList)
                    {
                        if (!mapping.IsDefault && mapping.MappingGroup == Contract.MappingsLib.MappingGroup.Macro
                            && (mapping.MacroGroup.Id == macro.Guid))
                        {
                            targetMappings.MappingList.Add(mapping);
                        }
                    }

                    if (targetMappings.MappingList.Count > 0)
                    {
                        emptyMacroMappings.Add(targetMappings);
                    }
                }
            }

            return emptyMacroMappings;
        }

        /// <summary>
        /// Same filter one level deeper: each Keymapping is rebuilt with only the matching macro
        /// mappings, and a Keymappings entry is kept only when at least one rebuilt Keymapping is
        /// non-empty. No other Keymapping fields are copied onto the rebuilt one.
        /// </summary>
        private List<Contract.KeymappingsLib.Keymappings> GetKeymappingsList(List<Contract.MacroLib.Macro> data)
        {
            List<Contract.KeymappingsLib.Keymappings> emptyMacroKeymappings = new List<Contract.KeymappingsLib.Keymappings>();
            List<Contract.KeymappingsLib.Keymappings> keymappingsList = new KeymappingsClient().GetAll();
            foreach (Contract.MacroLib.Macro macro in data)
            {
                foreach (Contract.KeymappingsLib.Keymappings keymappings in keymappingsList)
                {
                    Contract.KeymappingsLib.Keymappings targetKeymappings = new Contract.KeymappingsLib.Keymappings();
                    targetKeymappings.Device = keymappings.Device;
                    targetKeymappings.Profile = keymappings.Profile;

                    foreach (Contract.KeymappingsLib.Keymapping keymapping in keymappings.KeymapList)
                    {
                        Contract.KeymappingsLib.Keymapping targetKeymapping = new Contract.KeymappingsLib.Keymapping();

                        foreach (Contract.MappingsLib.Mapping mapping in keymapping.MappingList)
                        {
                            if (!mapping.IsDefault && mapping.MappingGroup == Contract.MappingsLib.MappingGroup.Macro
                                && (mapping.MacroGroup.Id == macro.Guid))
                            {
                                targetKeymapping.MappingList.Add(mapping);
                            }
                        }

                        if (targetKeymapping.MappingList.Count > 0)
                        {
                            targetKeymappings.KeymapList.Add(targetKeymapping);
                        }
                    }

                    if (targetKeymappings.KeymapList.Count > 0)
                    {
                        emptyMacroKeymappings.Add(targetKeymappings);
                    }
                }
            }

            return emptyMacroKeymappings;
        }

        /// <summary>
        /// For each device, collects the default mappings whose input equals the input of a user
        /// mapping from either list, keyed by device handle. Input type and input value must both
        /// match; key inputs match on HID page, HID id and the extended flag. Input types outside
        /// the switch never match.
        /// </summary>
        private Dictionary<long, Contract.MappingsLib.Mappings> GetDefaultMappingList(List<Contract.MappingsLib.Mappings> mappingsList, List<Contract.KeymappingsLib.Keymappings> keymappingsList)
        {
            Dictionary<long, Contract.MappingsLib.Mappings> defaultMappingList = new Dictionary<long, Contract.MappingsLib.Mappings>();
            DefaultMappingsClient defaultMappingsClient = new DefaultMappingsClient();
            // Caches the default mappings per device handle so each device is fetched once, even
            // when the fetch returned null.
            Dictionary<long, Contract.DefaultMappingsLib.DefaultMappings> defaultMappingsDic = new Dictionary<long, Contract.DefaultMappingsLib.DefaultMappings>();

            foreach (Contract.MappingsLib.Mappings mappings in mappingsList)
            {
                Contract.DefaultMappingsLib.DefaultMappings defaultMappings = null;
                if (!defaultMappingsDic.ContainsKey(mappings.Device.Handle))
                {
                    defaultMappings = defaultMappingsClient.GetByDeviceHandle(mappings.Device.Handle);
                    defaultMappingsDic[mappings.Device.Handle] = defaultMappings;
                }
                else
                {
                    defaultMappings = defaultMappingsDic[mappings.Device.Handle];
                }

                // Devices without defaults are skipped and get no entry in the result.
                if (defaultMappings == null || defaultMappings.MappingList.Count == 0)
                {
                    continue;
                }

                foreach (Contract.MappingsLib.Mapping userMapping in mappings.MappingList)
                {
                    foreach (Contract.MappingsLib.Mapping defaultMapping in defaultMappings.MappingList)
                    {
                        if (defaultMapping.InputType != userMapping.InputType)
                        {
                            continue;
                        }

                        bool isFound = false;
                        switch (defaultMapping.InputType)
                        {
                            case Contract.MappingsLib.InputType.DKMInput:
                                isFound = (defaultMapping.DKMInput == userMapping.DKMInput);
                                break;
                            case Contract.MappingsLib.InputType.MouseInput:
                                isFound = (defaultMapping.MouseInput == userMapping.MouseInput);
                                break;
                            case Contract.MappingsLib.InputType.KeyInput:
                                isFound = (defaultMapping.KeyInput.HID_Page == userMapping.KeyInput.HID_Page
                                    && defaultMapping.KeyInput.HID_Id == userMapping.KeyInput.HID_Id
                                    && defaultMapping.KeyInput.ExtendedKey == userMapping.KeyInput.ExtendedKey);
                                break;
                            case Contract.MappingsLib.InputType.ControllerInput:
                                isFound = (defaultMapping.ControllerInput == userMapping.ControllerInput);
                                break;
                            case Contract.MappingsLib.InputType.DPADInput:
                                isFound = (defaultMapping.DPADInput == userMapping.DPADInput);
                                break;
                        }

                        if (isFound)
                        {
                            // The first match for a handle creates the entry, taking Device and
                            // Profile from the entry being scanned. A default mapping is added
                            // once per user mapping it matches, so the same one can appear more
                            // than once.
                            if (!defaultMappingList.ContainsKey(mappings.Device.Handle))
                            {
                                defaultMappingList[mappings.Device.Handle] = new Contract.MappingsLib.Mappings();
                                defaultMappingList[mappings.Device.Handle].Device = mappings.Device;
                                defaultMappingList[mappings.Device.Handle].Profile = mappings.Profile;
                            }

                            defaultMappingList[mappings.Device.Handle].MappingList.Add(defaultMapping);
                        }
                    }
                }
            }

            // Same matching for the mappings nested in each keymapping; results merge into the
            // same per-handle entries and share the fetch cache.
            foreach (Contract.KeymappingsLib.Keymappings keymappings in keymappingsList)
            {
                Contract.DefaultMappingsLib.DefaultMappings defaultMappings = null;
                if (!defaultMappingsDic.ContainsKey(keymappings.Device.Handle))
                {
                    defaultMappings = defaultMappingsClient.GetByDeviceHandle(keymappings.Device.Handle);
                    defaultMappingsDic[keymappings.Device.Handle] = defaultMappings;
                }
                else
                {
                    defaultMappings = defaultMappingsDic[keymappings.Device.Handle];
                }

                if (defaultMappings == null || defaultMappings.MappingList.Count == 0)
                {
                    continue;
                }

                foreach (Contract.KeymappingsLib.Keymapping userMapping in keymappings.KeymapList)
                {
                    foreach (Contract.MappingsLib.Mapping keymap in userMapping.MappingList)
                    {
                        foreach (Contract.MappingsLib.Mapping defaultMapping in defaultMappings.MappingList)
                        {
                            if (defaultMapping.InputType != keymap.InputType)
                            {
                                continue;
                            }

                            bool isFound = false;
                            switch (defaultMapping.InputType)
                            {
                                case Contract.MappingsLib.InputType.DKMInput:
                                    isFound = (defaultMapping.DKMInput == keymap.DKMInput);
                                    break;
                                case Contract.MappingsLib.InputType.MouseInput:
                                    isFound = (defaultMapping.MouseInput == keymap.MouseInput);
                                    break;
                                case Contract.MappingsLib.InputType.KeyInput:
                                    isFound = (defaultMapping.KeyInput.HID_Page == keymap.KeyInput.HID_Page
                                        && defaultMapping.KeyInput.HID_Id == keymap.KeyInput.HID_Id
                                        && defaultMapping.KeyInput.ExtendedKey == keymap.KeyInput.ExtendedKey);
                                    break;
                                case Contract.MappingsLib.InputType.ControllerInput:
                                    isFound = (defaultMapping.ControllerInput == keymap.ControllerInput);
                                    break;
                                case Contract.MappingsLib.InputType.DPADInput:
                                    isFound = (defaultMapping.DPADInput == keymap.DPADInput);
                                    break;
                            }

                            if (isFound)
                            {
                                if (!defaultMappingList.ContainsKey(keymappings.Device.Handle))
                                {
                                    defaultMappingList[keymappings.Device.Handle] = new Contract.MappingsLib.Mappings();
                                    defaultMappingList[keymappings.Device.Handle].Device = keymappings.Device;
                                    defaultMappingList[keymappings.Device.Handle].Profile = keymappings.Profile;
                                }

                                defaultMappingList[keymappings.Device.Handle].MappingList.Add(defaultMapping);
                            }
                        }
                    }
                }
            }

            return defaultMappingList;
        }

        /// <summary>
        /// The setter also pushes the value to the selected macro, so the SelectedMacro setter's
        /// assignment updates both.
        /// </summary>
        public int DelayType
        {
            get
            {
                return macroListM.DelayType;
            }
            set
            {
                macroListM.DelayType = value;
                if (SelectedMacro != null)
                {
                    SelectedMacro.DelayType = value;
                }

                RaisePropertyChanged(nameof(DelayType));
            }
        }

        /// <summary>
        /// The value is passed through DelayLimitation.Validate, and its result is what gets stored
        /// and notified.
        /// </summary>
        public int FixedDelay
        {
            get
            {
                return macroListM.FixedDelay;
            }
            set
            {
                macroListM.FixedDelay = DelayLimitation.Validate(value);
                RaisePropertyChanged(nameof(FixedDelay));
            }
        }

        public int MovementType
        {
            get
            {
                return macroListM.MovementType;
            }
            set
            {
                macroListM.MovementType = value;
                RaisePropertyChanged(nameof(MovementType));
            }
        }

        /// <summary>
        /// Tries "Macro 1", "Macro 2" and so on, returning the first not in Macros; with "Macro 1"
        /// and "Macro 3" taken it returns "Macro 2".
        /// </summary>
        private string GetNewName()
        {
            int index = 1;
            while (true)
            {
                string name = string.Format("Macro {0}", index);
                if (!IsDuplicatedName(name))
                {
                    return name;
                }

                ++index;
            }
        }

        private string GetNewCopiedName(string targetName)
        {
            // Matches a " (digits)" group with no later " (digits)" after it, that is, the last
            // such group in the name.
            var must = Regex.Match(targetName, @" \(\d+\)(?!.* \(\d+\))");
            string value = must.Value;
            if (value.Length > 0)
            {
                // Cuts from that group to the end; the length check holds only when the group ends
                // the name. "Test (2)" gets the base "Test"; "A (1) B" fails the check and keeps
                // its full name, giving "A (1) B (1)".
                string temp = targetName.Remove(targetName.LastIndexOf(value), targetName.Length - targetName.LastIndexOf(value));
                if ((temp.Length + value.Length) == targetName.Length)
                {
                    targetName = temp;

                    // 32 is the max length of a macro name
                    if (targetName.Length > 32)
                    {
                        targetName = targetName.Substring(0, 32);
                    }
                }
            }

            // Appends " (1)", " (2)" and so on to the base and returns the first unused name;
            // "Test (2)" with "Test (1)" and "Test (2)" taken yields "Test (3)".
            int counter = 1;
            while (true)
            {
                string name = string.Format("{0} ({1})", targetName, counter);
                if (!IsDuplicatedName(name))
                {
                    return name;
                }

                ++counter;
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the names currently in Macros, so "macro 1"
        /// does not clash with "Macro 1".
        /// </summary>
        private bool IsDuplicatedName(string name)
        {
            return (Macros.FirstOrDefault(m => m.Name == name) != null) ? true : false;
        }
        #endregion UI Bindings


        #region Event Handling
        /// <summary>
        /// Each command getter returns a new RelayCommand on every read.
        /// </summary>
        public ICommand AddNewMacro
        {
            get
            {
                return new RelayCommand(AddNewMacroExecute);
            }
        }

        /// <summary>
        /// Inserts before the first name that sorts after the new one, or appends when none does,
        /// keeping the order GetMacroList sorted into. After an insert, index is below Count, so
        /// the append below runs only when the loop ended without inserting.
        /// </summary>
        private void AddNewMacroExecute()
        {
            Plugins.Macro.MacroViewModel newMacro = new Plugins.Macro.MacroViewModel(Guid.NewGuid(), GetNewName());

            int index = 0;
            for (; index < macroListM.Macros.Count; index++)
            {
                if (macroListM.Macros[index].Name.CompareTo(newMacro.Name) > 0)
                {
                    macroListM.Macros.Insert(index, newMacro);
                    break;
                }
            }

            if (index >= macroListM.Macros.Count)
            {
                macroListM.Macros.Add(newMacro);
            }

            // The service is told after the list changes; selecting the macro then runs the
            // SelectedMacro setter's group linking and delay setup.
            macroClient.Add(new Contract.MacroLib.Macro() { Guid = newMacro.Guid, Name = newMacro.Name }); 
            SelectedMacro = newMacro;
            InternalEvents.ScrollToMacro();
        }

        public ICommand ImportMacro
        {
            get
            {
                return new RelayCommand(ImportMacroExecute);
            }
        }

        /// <summary>
        /// A zip file goes to ImportSynapse2Macro and anything else to Import. The list is then
        /// reloaded in full, so imported macros appear with de-duplicated names; a cancelled dialog
        /// does nothing.
        /// </summary>
        private void ImportMacroExecute()
        {
            string filePath = ShowOpenDialog();
            if (!string.IsNullOrEmpty(filePath))
            {
                if (IOHelper.IsZipFile(filePath) == true)
                {
                    macroClient.ImportSynapse2Macro(filePath);
                }
                else
                {
                    macroClient.Import(filePath);
                }
                GetMacroList();
            }
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled or closed.
        /// </summary>
        private string ShowOpenDialog()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Macro Files (*.xml;*.IxtelinSynapse)|*.xml;*.IxtelinSynapse";
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            bool? result = openFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                return openFileDialog.FileName;
            }

            return string.Empty;
        }

        public ICommand ExportMacro
        {
            get
            {
                return new RelayCommand<object>((obj) => 
                {
                    ExportMacroExecute(obj);
                });
            }
        }

        /// <summary>
        /// The command parameter is cast to MacroViewModel; the save dialog suggests its name as
        /// the file name.
        /// </summary>
        private void ExportMacroExecute(object obj)
        {
            var macroViewModel = obj as MacroViewModel;
            macroClient.Export(macroViewModel.Guid, ShowSaveDialog(macroViewModel.Name));
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled or closed.
        /// </summary>
        private string ShowSaveDialog(string name)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "XML Files (*.xml)|*.xml";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.FileName = name;
            bool? result = saveFileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        public ICommand DeleteMacro
        {
            get
            {
                return new RelayCommand<object>((obj) =>
                {
                    DeleteMacroExecute(obj);
                });
            }
        }

        /// <summary>
        /// Removes the macro from the list and clears the selection before asking the service to
        /// delete it by Guid and name.
        /// </summary>
        private void DeleteMacroExecute(object obj)
        {
            var macroViewModel = obj as MacroViewModel;

            macroListM.Macros.Remove(macroViewModel);
            SelectedMacro = null;
            macroClient.Delete(new Contract.MacroLib.Macro() { Guid = macroViewModel.Guid, Name = macroViewModel.Name });
        }

        public ICommand DuplicateMacro
        {
            get
            {
                return new RelayCommand<object>((obj) =>
                {
                    DuplicateMacroExecute(obj);
                });
            }
        }

        /// <summary>
        /// The copy gets a new Guid and the first free " (n)" name built from the original; e.g.
        /// "Jump" becomes "Jump (1)". Nothing changes locally unless the service accepts the new
        /// macro.
        /// </summary>
        private void DuplicateMacroExecute(object obj)
        {
            var original = obj as MacroViewModel;

            Plugins.Macro.MacroViewModel duplicate = new Plugins.Macro.MacroViewModel(Guid.NewGuid(), GetNewCopiedName(original.Name));

            if (macroClient.Add(new Contract.MacroLib.Macro() { Guid = duplicate.Guid, Name = duplicate.Name }))
            {
                // We want to create a separated object to work with,
                // to prevent data binding mess
                foreach (IMacroEventViewModel macroEvent in original.DuplicateEvents())
                {
                    duplicate.MacroEvents.Add(macroEvent);
                }

                // Same sorted insertion as AddNewMacroExecute: insert before the first later name,
                // otherwise append.
                int index = 0;
                for (; index < macroListM.Macros.Count; index++)
                {
                    if (macroListM.Macros[index].Name.CompareTo(duplicate.Name) > 0)
                    {
                        macroListM.Macros.Insert(index, duplicate);
                        break;
                    }
                }

                if (index >= macroListM.Macros.Count)
                {
                    macroListM.Macros.Add(duplicate);
                }

                if (duplicate.IsSequence == true)
                {
                    // SEQUENCE MACRO HAS ALWAYS FIXED_DELAY MODE
                    duplicate.DelayType = (int)Macro.MacroDelayType.FIXED_DELAY;
                }

                // Saves the duplicate once its events and delay type are set; unlike
                // AddNewMacroExecute, it leaves the selection unchanged.
                duplicate.SimpleSave();
                InternalEvents.ScrollToMacro();
            }
        }

        public ICommand DeselectMacro
        {
            get
            {
                return new RelayCommand(DeselectMacroExecute);
            }
        }

        private void DeselectMacroExecute()
        {
            if (SelectedMacro != null)
            {
                SelectedMacro = null;
            }
        }

        public ICommand RegisterHotkey
        {
            get
            {
                return new RelayCommand(RegisterHotkeyExecute);
            }
        }

        /// <summary>
        /// No-op when no shortcut is set; the OnRegisterShortcut event also reaches it.
        /// </summary>
        private void RegisterHotkeyExecute()
        {
            if (hotKey != null)
            {
                hotKey.Register();
            }
        }

        public ICommand UnregisterHotkey
        {
            get
            {
                return new RelayCommand(UnregisterHotkeyExecute);
            }
        }

        private void UnregisterHotkeyExecute()
        {
            if (hotKey != null)
            {
                hotKey.Unregister();
            }
        }
        #endregion Event Handling


        #region Models/Objects
        /// <summary>
        /// The setter replaces the whole collection, which GetMacroList does after sorting.
        /// </summary>
        public ObservableCollection<MacroViewModel> Macros
        {
            get
            {
                return macroListM.Macros;
            }
            set
            {
                macroListM.Macros = value;
                RaisePropertyChanged(nameof(Macros));
            }
        }

        /// <summary>
        /// Setting a macro first re-links its group events to instances in Macros. It then sets
        /// DelayType to FIXED_DELAY for a sequence macro and to KEEP_DELAY otherwise, and the
        /// DelayType setter writes that to the macro too. Null skips all of this and only raises
        /// the notification.
        /// </summary>
        public MacroViewModel SelectedMacro
        {
            get
            {
                return macroListM.SelectedMacro;
            }
            set
            {
                macroListM.SelectedMacro = value;
                if (macroListM.SelectedMacro != null)
                {
                    LinkMacroGroup();

                    DelayType = (SelectedMacro.IsSequence == true) ?
                        (int)Macro.MacroDelayType.FIXED_DELAY : (int)Macro.MacroDelayType.KEEP_DELAY;

                    macroListM.SelectedMacro.IsKeyBindsVisible = Visibility.Visible;
                }
                RaisePropertyChanged(nameof(SelectedMacro));

                // The key binds are tied to the macro's Guid only after the change notification
                // has been raised.
                if (macroListM.SelectedMacro != null)
                {
                    macroListM.SelectedMacro.KeyBinds.Guid = macroListM.SelectedMacro.Guid;
                }
            }
        }

        /// <summary>
        /// Group events that reference no macro are removed; the rest are pointed at the macro with
        /// the same Guid in Macros, which becomes null when none matches. ToList takes a snapshot
        /// because MacroEvents changes during the loop.
        /// </summary>
        private void LinkMacroGroup()
        {
            foreach (GroupViewModel macro in SelectedMacro.MacroEvents.Where(i => i.GetType() == typeof(GroupViewModel)).ToList())
            {
                if (macro.Macro == null)
                {
                    SelectedMacro.MacroEvents.Remove(macro);
                    continue;
                }

                macro.Macro = this.Macros.FirstOrDefault(m => m.Guid == macro.Macro.Guid);
            }
        }
        #endregion Models/Objects


        #region public methods    
        /// <summary>
        /// Ignored while the record options are open, so pressing the shortcut while editing it
        /// does not replay. Otherwise the selected macro gets, in this order, the delay type, fixed
        /// delay, movement type, and the HotKey's modifier and key code.
        /// </summary>
        private void OnHotKeyHandler(HotKey hotKey)
        {
            if (!isRecordOptionsOpen)
            {
                SelectedMacro?.ShortcutKeyHit(new object[] { DelayType, FixedDelay, MovementType, hotKey.Modifier, hotKey.KeyCode });
            }
        }
        #endregion public methods
    }
}
