/*
 * Builds the list of places where the macro identified by Guid is bound, and pairs each binding
 * with the device default for the same input so it can be reset. It covers both plain per-device
 * mappings and the active keymap of keymapping-based devices. FetchData loads and filters data
 * through three caches: mappingsList, keymappingsList and defaultMappingList. Each cache has a
 * flag that, once true, makes FetchData reuse the cache instead of calling a client. Guid must be
 * set before FetchData, since every filter compares against it. SetDefaultKeyBinds writes a row's
 * default back through a client, then prunes that row from the item list and both caches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Contract.Common;
using Contract.DefaultMappingsLib;
using Contract.KeymappingsLib;
using Contract.MappingsLib;
using Welbevia.Macros.Common.Clients;
using Welbevia.Macros.Common.Log;
using Welbevia.Macros.Plugins.Macro.EventViewModels;
using Keymappings = Contract.KeymappingsLib.Keymappings;

namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class KeyBindsModel
    {
        /// <summary>
        /// Id of the macro whose bindings are gathered; every load, filter and removal here
        /// compares MacroGroup.Id against it. Changing it does not rebuild caches whose flags are
        /// already set.
        /// </summary>
        public Guid Guid
        { 
            get; set;
        }

        /// <summary>
        /// Rows shown for the macro; FetchData clears and refills it, and SetDefaultKeyBinds
        /// removes the row it resets.
        /// </summary>
        public ObservableCollection<KeyBindsItemViewModel> KeyBindsItems
        {
            get; set;
        } = new ObservableCollection<KeyBindsItemViewModel>();

        /// <summary>
        /// Assigning a list marks it as fetched, so FetchData uses it as given and skips
        /// GetMappingsList. FetchData still checks MappingGroup and Guid on the injected list, but
        /// not IsDefault.
        /// </summary>
        public List<Contract.MappingsLib.Mappings> MappingsList
        {
            set
            {
                mappingsList = value;
                fetchMappings = true;
            }
        }

        /// <summary>
        /// Works the same way for keymappings: the list is used as given, and FetchData walks every
        /// keymap in it, not only the active one.
        /// </summary>
        public List<Contract.KeymappingsLib.Keymappings> KeymappingsList
        {
            set
            {
                keymappingsList = value;
                fetchKeymappings = true;
            }
        }

        /// <summary>
        /// Assigning defaults keyed by device handle skips GetDefaultMappingList; FetchData then
        /// lists only devices whose handle is a key here.
        /// </summary>
        public Dictionary<long, Contract.MappingsLib.Mappings> DefaultMappingList
        {
            set
            {
                defaultMappingList = value;
                fetchDefaultMappings = true;
            }
        }

        /// <summary>
        /// Starts with empty caches and all flags false, so the first FetchData queries every
        /// client.
        /// </summary>
        public KeyBindsModel()
        {
            logger = new MacrosLog();
            mappingsClient = new MappingsClient();
            keymappingsClient = new KeymappingsClient();
            defaultMappingsClient = new DefaultMappingsClient();
            defaultMappingList = new Dictionary<long, Contract.MappingsLib.Mappings>();
            mappingsList = new List<Contract.MappingsLib.Mappings>();
            keymappingsList = new List<Contract.KeymappingsLib.Keymappings>();
            fetchDefaultMappings = false;
            fetchMappings = false;
            fetchKeymappings = false;
        }

        /// <summary>
        /// Resets one row. For device Type 4 the default is sent as a keymappings set whose only
        /// keymap is new, gets a fresh Id and is made active. For any other type it is sent as a
        /// Mappings set holding just that default. Both cache removals run whatever the type; each
        /// touches only its own list.
        /// </summary>
        public void SetDefaultKeyBinds(KeyBindsItemViewModel item)
        {
            switch (item.Device.Type)
            {
                case 4:
                    Keymappings keymappings = new Keymappings();
                    keymappings.Device = item.Device;
                    keymappings.Profile = item.Profile;
                    Contract.KeymappingsLib.Keymapping keymap = new Contract.KeymappingsLib.Keymapping();
                    keymap.Id = Guid.NewGuid();
                    keymap.MappingList.Add(item.DefaultMapping);
                    keymappings.ActiveKeymapId = keymap.Id;
                    keymappings.KeymapList.Add(keymap);
                    keymappingsClient.Set(keymappings);
                    break;
                default:
                    Contract.MappingsLib.Mappings mappings = new Contract.MappingsLib.Mappings();
                    mappings.Device = item.Device;
                    mappings.Profile = item.Profile;
                    mappings.MappingList.Add(item.DefaultMapping);
                    mappingsClient.Set(mappings);
                    break;
            }

            // Dropping the row and pruning the caches keeps the cached view in step with what was
            // just written, since FetchData reuses the caches once their flags are set.
            KeyBindsItems.Remove(item);

            RemoveItemFromMappingList(item);
            RemoveItemFromKeymappingList(item);
        }

        /// <summary>
        /// From each cached Mappings entry, removes the first macro binding for Guid whose input
        /// type, HyperShift layer and input id equal the row's default mapping. Matching does not
        /// look at device or profile, so a binding on the same input in another entry is removed
        /// too.
        /// </summary>
        private void RemoveItemFromMappingList(KeyBindsItemViewModel item)
        {
            foreach (var mapping in mappingsList)
            {
                foreach (var map in mapping.MappingList)
                {
                    if (map.MappingGroup == MappingGroup.Macro && map.MacroGroup.Id == Guid)
                    {
                        Contract.MappingsLib.Mapping defaultMapping = item.DefaultMapping;
                        if (defaultMapping.InputType == map.InputType && defaultMapping.IsHyperShift == map.IsHyperShift)
                        {
                            bool matchingAssignmentFound = false;

                            // Input types outside these five cases leave the flag false, so such
                            // bindings are never removed.
                            switch (defaultMapping.InputType)
                            {
                                case InputType.DKMInput:
                                    matchingAssignmentFound = defaultMapping.DKMInput == map.DKMInput;
                                    break;
                                case InputType.MouseInput:
                                    matchingAssignmentFound = defaultMapping.MouseInput == map.MouseInput;
                                    break;
                                case InputType.KeyInput:
                                    matchingAssignmentFound = defaultMapping.KeyInput.HID_Page == map.KeyInput.HID_Page &&
                                      defaultMapping.KeyInput.HID_Id == map.KeyInput.HID_Id &&
                                      defaultMapping.KeyInput.ExtendedKey == map.KeyInput.ExtendedKey;
                                    break;
                                case InputType.ControllerInput:
                                    matchingAssignmentFound = defaultMapping.ControllerInput == map.ControllerInput;
                                    break;
                                case InputType.DPADInput:
                                    matchingAssignmentFound = defaultMapping.DPADInput == map.DPADInput;
                                    break;
                            }

                            if (matchingAssignmentFound)
                            {
                                // The break leaves the inner loop right after the removal, so the
                                // collection just changed is not enumerated further; at most one
                                // binding per entry is removed.
                                mapping.MappingList.Remove(map);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same matching as RemoveItemFromMappingList, applied to every keymap of every
        /// cached keymapping; at most one binding is removed per keymap.
        /// </summary>
        private void RemoveItemFromKeymappingList(KeyBindsItemViewModel item)
        {
            foreach (var keymapping in keymappingsList)
            {
                foreach (var keymap in keymapping.KeymapList)
                {
                    foreach (var map in keymap.MappingList)
                    {
                        if (map.MappingGroup == MappingGroup.Macro && map.MacroGroup.Id == Guid)
                        {
                            Contract.MappingsLib.Mapping defaultMapping = item.DefaultMapping;
                            if (defaultMapping.InputType == map.InputType && defaultMapping.IsHyperShift == map.IsHyperShift)
                            {
                                bool matchingAssignmentFound = false;

                                switch (defaultMapping.InputType)
                                {
                                    case InputType.DKMInput:
                                        matchingAssignmentFound = defaultMapping.DKMInput == map.DKMInput;
                                        break;
                                    case InputType.MouseInput:
                                        matchingAssignmentFound = defaultMapping.MouseInput == map.MouseInput;
                                        break;
                                    case InputType.KeyInput:
                                        matchingAssignmentFound = defaultMapping.KeyInput.HID_Page == map.KeyInput.HID_Page &&
                                          defaultMapping.KeyInput.HID_Id == map.KeyInput.HID_Id &&
                                          defaultMapping.KeyInput.ExtendedKey == map.KeyInput.ExtendedKey;
                                        break;
                                    case InputType.ControllerInput:
                                        matchingAssignmentFound = defaultMapping.ControllerInput == map.ControllerInput;
                                        break;
                                    case InputType.DPADInput:
                                        matchingAssignmentFound = defaultMapping.DPADInput == map.DPADInput;
                                        break;
                                }

                                if (matchingAssignmentFound)
                                {
                                    // Breaking out right after the removal stops enumeration of
                                    // the list just changed.
                                    keymap.MappingList.Remove(map);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds KeyBindsItems. The loads run in this order because GetDefaultMappingList reads
        /// mappingsList. After the first call all flags stay true, so later calls work from the
        /// caches, including the removals made by SetDefaultKeyBinds.
        /// </summary>
        public void FetchData()
        {
            KeyBindsItems.Clear();

            if (!fetchMappings)
            {
                GetMappingsList();
                fetchMappings = true;
            }
            if (!fetchKeymappings)
            {
                GetKeymappingsList();
                fetchKeymappings = true;
            }

            if (!fetchDefaultMappings)
            {
                GetDefaultMappingList();
                fetchDefaultMappings = true;
            }

            //Find Rows from Mappings
            foreach (var mapping in mappingsList)
            {
                // An entry whose device handle has no defaults in defaultMappingList produces no
                // rows.
                if (defaultMappingList.ContainsKey(mapping.Device.Handle))
                {
                    Contract.MappingsLib.Mappings defaultMappings = defaultMappingList[mapping.Device.Handle];

                    // Layouts in this list take the branch below that drops HID id 49; every other
                    // layout drops HID id 50.
                    bool localeConversionNeeded = mapping.Device.Layout == Contract.Common.Layout.FRENCH 
                                                  || mapping.Device.Layout == Contract.Common.Layout.GERMAN
                                                  || mapping.Device.Layout == Contract.Common.Layout.GREEK
                                                  || mapping.Device.Layout == Contract.Common.Layout.ITALIAN
                                                  || mapping.Device.Layout == Contract.Common.Layout.NORDIC
                                                  || mapping.Device.Layout == Contract.Common.Layout.PORTUGUESE_BRAZIL
                                                  || mapping.Device.Layout == Contract.Common.Layout.PORTUGUESE_PORTUGAL
                                                  || mapping.Device.Layout == Contract.Common.Layout.RUSSIAN
                                                  || mapping.Device.Layout == Contract.Common.Layout.SPANISH
                                                  || mapping.Device.Layout == Contract.Common.Layout.SPANISH_EUROPEAN
                                                  || mapping.Device.Layout == Contract.Common.Layout.SWISS
                                                  || mapping.Device.Layout == Contract.Common.Layout.TURKISH
                                                  || mapping.Device.Layout == Contract.Common.Layout.UNITEDKINGDOM;

                    foreach (var map in mapping.MappingList)
                    {
                        if (map.MappingGroup == MappingGroup.Macro && map.MacroGroup.Id == Guid)
                        {

                            // Example: on a FRENCH layout, a macro bound to page 7, id 49 gets no
                            // row while id 50 does; on a layout not listed it is the reverse.
                            if (map.InputType == InputType.KeyInput && map.KeyInput.HID_Page == 7)
                            {
                                if (localeConversionNeeded &&
                                    (map.KeyInput.HID_Id == 49))
                                    continue;
                                if (!localeConversionNeeded && (map.KeyInput.HID_Id == 50))
                                    continue;
                            }

                            // The first default entry on the same input and HyperShift layer
                            // becomes the row's reset target.
                            foreach (var defaultMap in defaultMappings.MappingList)
                            {
                                // A binding with no default on the same layer and input gets no
                                // row, and input types other than these five never match.
                                if (defaultMap.InputType == map.InputType && defaultMap.IsHyperShift == map.IsHyperShift)
                                {
                                    bool tmpMatchedItemFound = false;
                                    switch (defaultMap.InputType)
                                    {
                                        case InputType.ControllerInput:
                                            tmpMatchedItemFound = defaultMap.ControllerInput == map.ControllerInput;
                                            break;
                                        case InputType.DKMInput:
                                            tmpMatchedItemFound = defaultMap.DKMInput == map.DKMInput;
                                            break;
                                        case InputType.KeyInput:
                                            tmpMatchedItemFound = defaultMap.KeyInput.HID_Page == map.KeyInput.HID_Page &&
                                                                  defaultMap.KeyInput.HID_Id == map.KeyInput.HID_Id &&
                                                                  defaultMap.KeyInput.ExtendedKey == map.KeyInput.ExtendedKey;
                                            break;
                                        case InputType.MouseInput:
                                            tmpMatchedItemFound = defaultMap.MouseInput == map.MouseInput;
                                            break;
                                        case InputType.DPADInput:
                                            tmpMatchedItemFound = defaultMap.DPADInput == map.DPADInput;
                                            break;
                                    }

                                    if (tmpMatchedItemFound)
                                    {
                                        // Each row carries the entry's device and profile, the
                                        // binding itself and the default it resets to.
                                        KeyBindsItems.Add(new KeyBindsItemViewModel(mapping.Device, mapping.Profile, map, defaultMap));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //find rows from Keymappings
            foreach (var keymapping in keymappingsList)
            {
                // Keymapping rows also need the device handle in defaultMappingList, but
                // GetDefaultMappingList fills it only from mappingsList. A keymapping device with
                // no plain-mapping binding of this macro therefore gets no rows, unless defaults
                // were injected.
                if (defaultMappingList.ContainsKey(keymapping.Device.Handle))
                {
                    Contract.MappingsLib.Mappings defaultMappings = defaultMappingList[keymapping.Device.Handle];

                    foreach (var keymap in keymapping.KeymapList)
                    {
                        foreach (var map in keymap.MappingList)
                        {
                            // Unlike the Mappings loop above, no layout-based skipping of HID ids
                            // happens here.
                            if (map.MappingGroup == MappingGroup.Macro && map.MacroGroup.Id == Guid)
                            {
                                foreach (var defaultMap in defaultMappings.MappingList)
                                {
                                    if (defaultMap.InputType == map.InputType && defaultMap.IsHyperShift == map.IsHyperShift)
                                    {
                                        bool tmpMatchedItemFound = false;
                                        switch (defaultMap.InputType)
                                        {
                                            case InputType.ControllerInput:
                                                tmpMatchedItemFound = defaultMap.ControllerInput == map.ControllerInput;
                                                break;
                                            case InputType.DKMInput:
                                                tmpMatchedItemFound = defaultMap.DKMInput == map.DKMInput;
                                                break;
                                            case InputType.KeyInput:
                                                tmpMatchedItemFound =
                                                    defaultMap.KeyInput.HID_Page == map.KeyInput.HID_Page &&
                                                    defaultMap.KeyInput.HID_Id == map.KeyInput.HID_Id &&
                                                    defaultMap.KeyInput.ExtendedKey == map.KeyInput.ExtendedKey;
                                                break;
                                            case InputType.MouseInput:
                                                tmpMatchedItemFound = defaultMap.MouseInput == map.MouseInput;
                                                break;
                                            case InputType.DPADInput:
                                                tmpMatchedItemFound = defaultMap.DPADInput == map.DPADInput;
                                                break;
                                        }

                                        if (tmpMatchedItemFound)
                                        {
                                            KeyBindsItems.Add(new KeyBindsItemViewModel(keymapping.Device, keymapping.Profile,
                                                map, defaultMap));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Builds defaultMappingList from mappingsList. For each entry it asks the defaults client
        /// by device handle and keeps every default whose input type and input id equal one of the
        /// entry's bindings. The HyperShift layer is not checked and there is no break, so one
        /// default can be added several times. Example: it is added once for a normal and once for
        /// a HyperShift binding on the same DKM_M_01. FetchData's layer check then chooses among
        /// them.
        /// </summary>
        private void GetDefaultMappingList()
        {
            defaultMappingList.Clear();

            foreach (var mapping in mappingsList)
            {
                DefaultMappings defaultMappings = defaultMappingsClient.GetByDeviceHandle(mapping.Device.Handle);

                // A device with no defaults gets no dictionary entry, so its bindings never become
                // rows.
                if (defaultMappings.MappingList.Count != 0)
                {
                    foreach (var map in mapping.MappingList)
                    {

                        foreach (var defaultMap in defaultMappings.MappingList)
                        {
                            if (defaultMap.InputType == map.InputType)
                            {
                                bool tmpMatchedItemFound = false;
                                switch (defaultMap.InputType)
                                {
                                    case InputType.ControllerInput:
                                        tmpMatchedItemFound = defaultMap.ControllerInput == map.ControllerInput;
                                        break;
                                    case InputType.DKMInput:
                                        tmpMatchedItemFound = defaultMap.DKMInput == map.DKMInput;
                                        break;
                                    case InputType.DPADInput:
                                        tmpMatchedItemFound = defaultMap.DPADInput == map.DPADInput;
                                        break;
                                    case InputType.KeyInput:
                                        tmpMatchedItemFound = defaultMap.KeyInput.HID_Page == map.KeyInput.HID_Page &&
                                                              defaultMap.KeyInput.HID_Id == map.KeyInput.HID_Id &&
                                                              defaultMap.KeyInput.ExtendedKey == map.KeyInput.ExtendedKey;
                                        break;
                                    case InputType.MouseInput:
                                        tmpMatchedItemFound = defaultMap.MouseInput == map.MouseInput;
                                        break;
                                }

                                //defaultMap shall be the default assigment that has the same intypeType and HID-id input assignment as the mapping
                                if (tmpMatchedItemFound)
                                {
                                    // Entries that share a device handle, such as two profiles on
                                    // one device, share one dictionary entry whose Device and
                                    // Profile come from the first of them.
                                    if (!defaultMappingList.ContainsKey(mapping.Device.Handle))
                                    {

                                        defaultMappingList[mapping.Device.Handle] = new Contract.MappingsLib.Mappings();
                                        defaultMappingList[mapping.Device.Handle].Device = mapping.Device;
                                        defaultMappingList[mapping.Device.Handle].Profile = mapping.Profile;
                                    }
                                    defaultMappingList[mapping.Device.Handle].MappingList.Add(defaultMap);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies from the mappings client only bindings that are non-default, in the Macro group
        /// and for this Guid. They go into fresh Mappings with the same device and profile, and
        /// entries left empty are dropped.
        /// </summary>
        private void GetMappingsList()
        {
            mappingsList.Clear();
            foreach (var mapping in mappingsClient.GetAll())
            {
                Contract.MappingsLib.Mappings tmpMapping = new Contract.MappingsLib.Mappings();
                tmpMapping.Device = mapping.Device;
                tmpMapping.Profile = mapping.Profile;

                foreach (var map in mapping.MappingList)
                {
                    if (!map.IsDefault)
                    {
                        if (map.MappingGroup == MappingGroup.Macro)
                        {
                            if (map.MacroGroup.Id == Guid)
                            {
                                tmpMapping.MappingList.Add(map);
                            }
                        }
                    }
                }

                if (tmpMapping.MappingList.Count > 0)
                {
                    mappingsList.Add(tmpMapping);
                }
            }
        }

        /// <summary>
        /// Works like GetMappingsList, but reads only the keymap whose Id equals ActiveKeymapId for
        /// each keymapping. If no keymap matches, the keymapping is skipped, so the result holds at
        /// most one keymap per keymapping.
        /// </summary>
        private void GetKeymappingsList()
        {
            keymappingsList.Clear();

            foreach (var keymapping in keymappingsClient.GetAll())
            {
                Contract.KeymappingsLib.Keymapping keymap = keymapping.KeymapList.FirstOrDefault(x => x.Id == keymapping.ActiveKeymapId);

                if (keymap != null)
                {
                    Contract.KeymappingsLib.Keymappings tmpKeymappings = new Contract.KeymappingsLib.Keymappings();
                    tmpKeymappings.Device = keymapping.Device;
                    tmpKeymappings.Profile = keymapping.Profile;
                    Contract.KeymappingsLib.Keymapping tmpKeymap = new Contract.KeymappingsLib.Keymapping();

                    foreach (var map in keymap.MappingList)
                    {
                        if (!map.IsDefault)
                        {
                            if (map.MappingGroup == MappingGroup.Macro)
                            {
                                if (map.MacroGroup.Id == Guid)
                                {
                                    tmpKeymap.MappingList.Add(map);
                                }
                            }
                        }
                    }

                    if (tmpKeymap.MappingList.Count > 0)
                    {
                        tmpKeymappings.KeymapList.Add(tmpKeymap);
                    }

                    // A keymapping is kept only if its active keymap had at least one binding of
                    // this macro.
                    if (tmpKeymappings.KeymapList.Count > 0)
                    {
                        keymappingsList.Add(tmpKeymappings);
                    }
                }
            }
        }

        private MacrosLog logger;
        private DefaultMappingsClient defaultMappingsClient;
        private MappingsClient mappingsClient;
        private KeymappingsClient keymappingsClient;

        /// <summary>
        /// Defaults per device handle, filled by GetDefaultMappingList or by the DefaultMappingList
        /// setter.
        /// </summary>
        private Dictionary<long, Contract.MappingsLib.Mappings> defaultMappingList;
        private List<Contract.MappingsLib.Mappings> mappingsList;
        private List<Contract.KeymappingsLib.Keymappings> keymappingsList;

        /// <summary>
        /// A flag that is true means its cache is current and FetchData skips that load. The
        /// setters and FetchData set the flags; nothing here clears them.
        /// </summary>
        private bool fetchDefaultMappings;
        private bool fetchMappings;
        private bool fetchKeymappings;
    }
}
