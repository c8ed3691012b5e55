/*
 * Contract for checking device or profile mapping lists against their defaults, repairing them in
 * place, and announcing mapping-setting changes through MappingsUpdatedEvent.
 */
using Contract.Common;
using Contract.MappingsLib;
using System;
using System.Collections.Generic;

namespace Common.MappingsLib
{
    public interface IMappingsChecker
    {
        event OnMappingsUpdated MappingsUpdatedEvent;
        void MappingSettingsUpdated(Int64 handle);
        bool ValidateMappings(Device device, ref List<Mapping> mappings, List<Mapping> defaultmappings);
        bool ValidateKeymappings(Profile profile, ref List<Mapping> mappings, List<Mapping> defaultmappings);
    }
}
