/*
 * Device instance that adds a default layout and a list of supported layout ids.
 */
using System.Collections.Generic;

namespace Common.Internal
{
    public interface IKeyboardInstance : IDeviceInstance
    {
        uint Default_Layout { get; }
        List<uint> Supported_Layouts { get; }
    }
}
