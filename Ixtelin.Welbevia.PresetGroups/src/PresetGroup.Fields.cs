using System.Collections.Generic;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ButtonPresets;

namespace Ixtelin.Welbevia.PresetGroups
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class PresetGroup
    {
        private DeviceInfo objDevice;
        private List<Presets> listPresets;
    }
}
