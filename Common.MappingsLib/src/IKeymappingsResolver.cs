/*
 * Keymap resolver contract that adds, duplicates, deletes and renames keymaps per device, switches
 * the active keymaps and applies a mapping state, each reporting success as bool.
 */
using Contract.Common;
using Contract.KeymappingsLib;
using Contract.MappingStateLib;
using System;

namespace Common.MappingsLib
{
    public interface IKeymappingsResolver : Internal.IFeatureResolver<Keymappings>
    {
        bool AddKeymap(Device device, ref Keymapping item);
        bool DuplicateKeymap(Device device, ref Keymapping item);
        bool DeleteKeymap(Device device, Guid guid);
        bool RenameKeymap(Device device, Keymapping item);
        bool SwitchKeymap(Keymappings item);
        bool Set(MappingState item);
    }
}
