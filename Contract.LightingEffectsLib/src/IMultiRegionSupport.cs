/*
 * Reports a device's region count, LED strips and active region numbers; both list methods fill a
 * ref list and return a bool.
 */
using System.Collections.Generic;
using Contract.Common;
using Contract.LedBoxLib;

namespace Contract.LightingEffectsLib
{
    public interface IMultiRegionSupport
    {
        uint GetNumRegions(Device device);

        bool GetStrips(Device device, ref List<LedStrip> ledStrips);

        bool GetActiveRegions (Device device, ref List<uint> ledRegions);
        
    }
}
