/*
 * Declares the hub manager's contract: connection tracking inherited from the base interface, plus
 * frame-pixel lookup per device.
 */
using System.Collections.Generic;
using Common.Internal;
using Contract.Common;
using Contract.LightingEffectsLib;

namespace Hub.LightingEffects
{
    public interface ILightingEffectsHubManager : IHubManager<LightingEffectsHubManager>
    {
        List<FramePixel> GetListFramePixel(Device device);
    }
}
