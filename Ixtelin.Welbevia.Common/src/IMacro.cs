using System.Collections.Generic;
using System.Threading.Tasks;
using Contract.Common;
using Contract.MappingsLib;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// The control that hosts the macro customize panel (e.g. a device's MainControl): the panel reads
    /// the connected devices and profiles through it and hands the assignments back to it.
    /// </summary>
    public interface IMacro
    {
        List<Device> GetConnectedDevices();

        List<Profile> GetDeviceProfiles(long handle);

        void SetMappings(Mappings mappings);

        /// <summary>The chosen macro as "name|playback option id|playback option|repeat count".</summary>
        void UpdateMacroSettings(string assignment);

        Task SaveNewAssignments();

        void LoadKeysStatus(bool isHyperShift);
    }
}
