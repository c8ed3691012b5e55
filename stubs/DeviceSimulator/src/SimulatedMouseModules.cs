// Stand-in for the simulated mouse's device-side modules (native firmware features, not in the
// repo) behind the richer resolver interfaces that the controllers' commands cast the
// configurator's feature implementation to: keymaps with an active one (293), on-board profile
// slots and macros (061), calibration surfaces (038) and the power state (175). Each keeps its
// state per device in SimulatedDeviceMemory.
using System;
using System.Collections.Generic;
using System.Linq;
using Common.PowerManagementLib;
using Common.SensorCalibrationLib;
using Contract.Common;
using Contract.DPILib;
using Contract.DPIStagesLib;
using Contract.KeymappingsLib;
using Contract.LedBrightnessLib;
using Contract.MacroLib;
using Contract.MappingsLib;
using Contract.OnBoardMemLib;
using Contract.PowerSwitchLib;
using Contract.SensorCalibrationLib;

namespace DeviceSimulator
{
    /// <summary>
    /// The keymaps a device holds: at most eight, each slot used once, one of them active. The
    /// device gives a new keymap its id and, when it has no name, the first free "Keymap N"; an
    /// added or duplicated keymap becomes the active one; the last keymap stays.
    /// </summary>
    public class SimulatedKeymaps
    {
        private readonly SimulatedDeviceMemory _memory;

        public SimulatedKeymaps(SimulatedDeviceMemory memory)
        {
            _memory = memory;
        }

        public bool AddKeymap(Device device, ref Keymapping item)
        {
            var added = item?.Clone();
            if (added == null || added.Slot < (int)KeymapSlot.None || added.Slot > (int)KeymapSlot.Eight)
            {
                return false;
            }

            added.Id = Guid.NewGuid();
            if (!Update(device, keymaps => (added.Slot == (int)KeymapSlot.None || keymaps.KeymapList.All(k => k.Slot != added.Slot)) && AddActive(keymaps, added)))
            {
                return false;
            }
            item = added;
            return true;
        }

        public bool DuplicateKeymap(Device device, ref Keymapping item)
        {
            var id = item?.Id;
            Keymapping copy = null;
            if (!Update(device, keymaps =>
            {
                var source = keymaps.KeymapList.FirstOrDefault(k => k.Id == id);
                copy = source?.Clone();
                if (copy == null)
                {
                    return false;
                }
                copy.Id = Guid.NewGuid();
                copy.Slot = (int)KeymapSlot.None;
                copy.Name = source.Name + " copy";
                return AddActive(keymaps, copy);
            }))
            {
                return false;
            }
            item = copy;
            return true;
        }

        /// <summary>
        /// Deleting the active keymap activates the one before it (the new first one when the first
        /// was deleted).
        /// </summary>
        public bool DeleteKeymap(Device device, Guid guid) => Update(device, keymaps =>
        {
            var index = keymaps.KeymapList.FindIndex(k => k.Id == guid);
            if (index < 0 || keymaps.KeymapList.Count == 1)
            {
                return false;
            }
            keymaps.KeymapList.RemoveAt(index);
            if (keymaps.ActiveKeymapId == guid)
            {
                keymaps.ActiveKeymapId = keymaps.KeymapList[Math.Max(index - 1, 0)].Id;
            }
            return true;
        });

        public bool RenameKeymap(Device device, Keymapping item) => item != null && Update(device, keymaps =>
        {
            var held = keymaps.KeymapList.FirstOrDefault(k => k.Id == item.Id);
            if (held == null)
            {
                return false;
            }
            held.Name = item.Name;
            return true;
        });

        /// <summary>
        /// Makes item.ActiveKeymapId the active keymap, when the device holds it.
        /// </summary>
        public bool SwitchKeymap(Keymappings item) => item != null && Update(item.Device, keymaps =>
        {
            keymaps.ActiveKeymapId = item.ActiveKeymapId;
            return keymaps.KeymapList.Any(k => k.Id == item.ActiveKeymapId);
        });

        private static bool AddActive(Keymappings keymaps, Keymapping added)
        {
            if (keymaps.KeymapList.Count >= (int)KeymapSlot.Eight)
            {
                return false;
            }
            if (string.IsNullOrEmpty(added.Name))
            {
                added.Name = Enumerable.Range(1, keymaps.KeymapList.Count + 1).Select(n => "Keymap " + n).First(name => keymaps.KeymapList.All(k => k.Name != name));
            }
            keymaps.KeymapList.Add(added);
            keymaps.ActiveKeymapId = added.Id;
            return true;
        }

        private bool Update(Device device, Func<Keymappings, bool> change)
        {
            return device != null && _memory.Update(device.Handle, new Keymappings { Device = device }, change);
        }
    }

    /// <summary>
    /// The device's on-board memory: profile slots 1 to MaxProfiles, each holding its own DPI, DPI
    /// stages, mappings and LED brightness, and the macros written into it. A macro takes
    /// MacroEventSize percent of the memory per event; AvailableMemory is the percentage left.
    /// </summary>
    public class SimulatedOnBoardMem
    {
        public const int SlotCount = 5;
        public const double MacroEventSize = 0.1;
        public const double FullMemory = 100.0;

        private readonly SimulatedDeviceMemory _memory;

        public SimulatedOnBoardMem(SimulatedDeviceMemory memory)
        {
            _memory = memory;
        }

        public static OnBoardMem PowerOnState(Device device)
        {
            return new OnBoardMem { Device = device, MaxProfiles = SlotCount, AvailableMemory = FullMemory };
        }

        /// <summary>
        /// Writes the profile into the slot it names when that one is free, else into the first
        /// free slot; answers the slot's index, or -1 when every slot is taken.
        /// </summary>
        public int AddProfile(Device device, OnBoardMemSlot profile)
        {
            var index = -1;
            Update(device, memory =>
            {
                var free = Enumerable.Range(1, memory.MaxProfiles).Where(i => memory.OnBoardMemSlots.All(s => s.Index != i)).ToList();
                if (profile == null || free.Count == 0)
                {
                    return false;
                }
                var slot = profile.Clone();
                slot.Index = index = free.Contains(profile.Index) ? profile.Index : free[0];
                memory.OnBoardMemSlots.Add(slot);
                return true;
            });
            return index;
        }

        public bool DeleteProfile(Device device, int index)
        {
            if (!Update(device, memory => memory.OnBoardMemSlots.RemoveAll(s => s.Index == index) > 0))
            {
                return false;
            }
            ForgetSlot(device.Handle, index);
            return true;
        }

        /// <summary>
        /// Reads the slot whose Index the argument names.
        /// </summary>
        public bool GetProfile(Device device, ref OnBoardMemSlot profile)
        {
            var index = profile?.Index;
            var held = Held(device)?.OnBoardMemSlots.FirstOrDefault(s => s.Index == index);
            if (held == null)
            {
                return false;
            }
            profile = held;
            return true;
        }

        public bool GetProfileDPI(Device device, int index, ref DPI dpi) => GetAt(device, index, ref dpi);
        public bool SetProfileDPI(Device device, int index, DPI dpi) => SetAt(device, index, dpi);
        public bool GetProfileDPIStages(Device device, int index, ref DPIStages dpiStages) => GetAt(device, index, ref dpiStages);
        public bool SetProfileDPIStages(Device device, int index, DPIStages dpiStages) => SetAt(device, index, dpiStages);
        public bool GetProfileMappings(Device device, int index, ref Mappings mappings) => GetAt(device, index, ref mappings);
        public bool SetProfileMappings(Device device, int index, Mappings mappings) => SetAt(device, index, mappings);
        public bool GetProfileLedBrightness(Device device, int index, ref LedBrightness brightness) => GetAt(device, index, ref brightness);
        public bool SetProfileLedBrightness(Device device, int index, LedBrightness brightness) => SetAt(device, index, brightness);

        /// <summary>
        /// The profile must be on a slot, and every macro its mappings play must be on board.
        /// </summary>
        public bool ValidateMappings(Profile profile)
        {
            var slot = Held(profile?.Device)?.OnBoardMemSlots.FirstOrDefault(s => s.Profile?.ProfileId == profile.ProfileId);
            var macros = Macros(profile?.Device);
            return slot != null && MacroIds(profile.Device, slot.Index).All(id => macros.Any(m => m.Guid == id));
        }

        public bool GetMacroSize(Device device, Macro macro, ref double rRequiredSize)
        {
            if (device == null || macro == null)
            {
                return false;
            }
            rRequiredSize = Size(macro);
            return true;
        }

        /// <summary>
        /// Writes the macro, replacing the one with its Guid, when the memory has room for it.
        /// </summary>
        public bool AddMacroData(Device device, Macro macro) => macro != null && UpdateMacros(device, (memory, macros) =>
        {
            var old = macros.FirstOrDefault(m => m.Guid == macro.Guid);
            var available = memory.AvailableMemory + (old == null ? 0 : Size(old));
            if (Size(macro) > available)
            {
                return false;
            }
            macros.Remove(old);
            macros.Add(macro);
            memory.AvailableMemory = available - Size(macro);
            return true;
        });

        public bool RemoveMacroData(Device device, Macro macro) => macro != null && UpdateMacros(device, (memory, macros) =>
        {
            var old = macros.FirstOrDefault(m => m.Guid == macro.Guid);
            if (old == null)
            {
                return false;
            }
            macros.Remove(old);
            memory.AvailableMemory += Size(old);
            return true;
        });

        /// <summary>
        /// Rewrites a macro that is on board; one that is not has nothing to update.
        /// </summary>
        public bool UpdateMacroData(Device device, Macro macro)
        {
            var onBoard = false;
            return macro != null && HasMacro(device, macro.Guid, ref onBoard) && (!onBoard || AddMacroData(device, macro));
        }

        public bool GetMacroData(Device device, ref Macro macro)
        {
            var guid = macro?.Guid;
            var held = Macros(device).FirstOrDefault(m => m.Guid == guid);
            if (held == null)
            {
                return false;
            }
            macro = held;
            return true;
        }

        public bool HasMacro(Device device, Guid macroGuid, ref bool hasMacro)
        {
            if (Held(device) == null)
            {
                return false;
            }
            hasMacro = Macros(device).Any(m => m.Guid == macroGuid);
            return true;
        }

        /// <summary>
        /// Each macro on board with the slot profiles whose mappings play it.
        /// </summary>
        public bool GetOnBoardMacroProfileList(Device device, ref List<OnBoardMacro> onBoardMacros)
        {
            var memory = Held(device);
            if (memory == null)
            {
                return false;
            }
            onBoardMacros = Macros(device).Select(m => new OnBoardMacro
            {
                Name = m.Name,
                Guid = m.Guid,
                OnBoardProfiles = memory.OnBoardMemSlots.Where(s => MacroIds(device, s.Index).Contains(m.Guid))
                    .Select(s => new OnBoardProfile { Name = s.Profile?.Name ?? string.Empty, ProfileId = s.Profile?.ProfileId ?? Guid.Empty }).ToList()
            }).ToList();
            return true;
        }

        public bool DeleteUnusedMacros(Device device) => UpdateMacros(device, (memory, macros) =>
        {
            var used = memory.OnBoardMemSlots.SelectMany(s => MacroIds(device, s.Index)).ToList();
            foreach (var unused in macros.Where(m => !used.Contains(m.Guid)).ToList())
            {
                macros.Remove(unused);
                memory.AvailableMemory += Size(unused);
            }
            return true;
        });

        /// <summary>
        /// Empties every slot and the macros: the memory is as at power on.
        /// </summary>
        public bool Reset(Device device)
        {
            var slots = Held(device)?.OnBoardMemSlots;
            if (slots == null)
            {
                return false;
            }
            slots.ForEach(s => ForgetSlot(device.Handle, s.Index));
            _memory.Forget<List<Macro>>(device.Handle);
            return Update(device, memory =>
            {
                memory.OnBoardMemSlots.Clear();
                memory.AvailableMemory = FullMemory;
                return true;
            });
        }

        private static double Size(Macro macro)
        {
            return (macro.MacroEvents?.Count ?? 0) * MacroEventSize;
        }

        private OnBoardMem Held(Device device)
        {
            OnBoardMem held;
            return device != null && _memory.TryGet(device.Handle, out held) ? held : null;
        }

        private List<Macro> Macros(Device device)
        {
            List<Macro> macros;
            return device != null && _memory.TryGet(device.Handle, out macros) ? macros : new List<Macro>();
        }

        private IEnumerable<Guid> MacroIds(Device device, int index)
        {
            Mappings mappings;
            return _memory.TryGet(device.Handle, out mappings, index)
                ? mappings.MappingList.Where(m => m.MacroGroup != null && m.MacroGroup.HasValue()).Select(m => m.MacroGroup.Id)
                : Enumerable.Empty<Guid>();
        }

        /// <summary>
        /// A slot that was never written reports the values asked with, as SimulatedFeatureResolver
        /// does for the whole device.
        /// </summary>
        private bool GetAt<TFeature>(Device device, int index, ref TFeature item)
        {
            if (Held(device)?.OnBoardMemSlots.Any(s => s.Index == index) != true)
            {
                return false;
            }
            TFeature held;
            if (_memory.TryGet(device.Handle, out held, index))
            {
                item = held;
            }
            return true;
        }

        private bool SetAt<TFeature>(Device device, int index, TFeature item)
        {
            if (item == null || Held(device)?.OnBoardMemSlots.Any(s => s.Index == index) != true)
            {
                return false;
            }
            _memory.Hold(device.Handle, item, index);
            return true;
        }

        private void ForgetSlot(long handle, int index)
        {
            _memory.Forget<DPI>(handle, index);
            _memory.Forget<DPIStages>(handle, index);
            _memory.Forget<Mappings>(handle, index);
            _memory.Forget<LedBrightness>(handle, index);
        }

        private bool Update(Device device, Func<OnBoardMem, bool> change)
        {
            return device != null && _memory.Update(device.Handle, PowerOnState(device), change);
        }

        /// <summary>
        /// Changes the memory and its macros in one step.
        /// </summary>
        private bool UpdateMacros(Device device, Func<OnBoardMem, List<Macro>, bool> change)
        {
            return Update(device, memory => _memory.Update(device.Handle, new List<Macro>(), macros => change(memory, macros)));
        }
    }

    /// <summary>
    /// The calibration surfaces the device itself holds, with the active one. Starting makes a
    /// surface the device holds active; stopping ends the run with the active surface calibrated;
    /// deleting the active surface leaves none active.
    /// </summary>
    public class SimulatedSensorCalibration : ISensorCalibrationResolver
    {
        private readonly SimulatedDeviceMemory _memory;

        public SimulatedSensorCalibration(SimulatedDeviceMemory memory)
        {
            _memory = memory;
        }

        public bool StartCalibration(Device device, SurfaceID surface, Guid guid) => Update(device, calibration =>
        {
            calibration.State = (uint)State.Active;
            calibration.ActiveSurfaceGuid = guid;
            return calibration.Surfaces.Any(s => s.Id == guid);
        });

        public bool StopCalibration(Device device) => Update(device, calibration =>
        {
            var active = calibration.Surfaces.FirstOrDefault(s => s.Id == calibration.ActiveSurfaceGuid);
            if (active == null)
            {
                return false;
            }
            active.IsCalibrated = true;
            active.CalibrationDate = DateTime.Now.ToString("d MMM yyyy");
            return true;
        });

        /// <summary>
        /// A surface without an id gets one; an id the device holds already is refused.
        /// </summary>
        public bool AddSurface(Device device, ref Surface surface)
        {
            var added = surface?.Clone();
            if (added == null)
            {
                return false;
            }
            if (added.Id == Guid.Empty)
            {
                added.Id = Guid.NewGuid();
            }
            if (!Update(device, calibration =>
            {
                if (calibration.Surfaces.Any(s => s.Id == added.Id))
                {
                    return false;
                }
                calibration.Surfaces.Add(added);
                return true;
            }))
            {
                return false;
            }
            surface = added;
            return true;
        }

        public bool GetSurface(Device device, ref Surface surface)
        {
            SensorCalibration held;
            var id = surface?.Id;
            var found = device != null && _memory.TryGet(device.Handle, out held) ? held.Surfaces.FirstOrDefault(s => s.Id == id) : null;
            if (found == null)
            {
                return false;
            }
            surface = found;
            return true;
        }

        public bool RenameSurface(Device device, Surface surface) => surface != null && Update(device, calibration =>
        {
            var held = calibration.Surfaces.FirstOrDefault(s => s.Id == surface.Id);
            if (held == null)
            {
                return false;
            }
            held.Name = surface.Name;
            return true;
        });

        public bool DeleteSurface(Device device, Guid guid) => Update(device, calibration =>
        {
            if (calibration.Surfaces.RemoveAll(s => s.Id == guid) == 0)
            {
                return false;
            }
            if (calibration.ActiveSurfaceGuid == guid)
            {
                calibration.ActiveSurfaceGuid = Guid.Empty;
                calibration.State = (uint)State.Temporarily_Inactive;
            }
            return true;
        });

        private bool Update(Device device, Func<SensorCalibration, bool> change)
        {
            return device != null && _memory.Update(device.Handle, new SensorCalibration { Device = device }, change);
        }
    }

    /// <summary>
    /// The device's power state: on while its power switch is on; a device without a switch is on
    /// while it is plugged in.
    /// </summary>
    public class SimulatedPower : IPowerManagementResolver
    {
        private readonly SimulatedDeviceMemory _memory;

        public SimulatedPower(SimulatedDeviceMemory memory)
        {
            _memory = memory;
        }

        public bool IsOn(Device device, ref bool isOn)
        {
            if (device == null)
            {
                return false;
            }
            PowerSwitch power;
            isOn = !_memory.TryGet(device.Handle, out power) || power.State != 0;
            return true;
        }
    }
}
