/*
 * Lets callers read a device's current frame, either as an Array or as FramePixel entries.
 */
using System;
using System.Collections.Generic;
using Contract.Common;
using Contract.LightingEffectsLib;

namespace Contract.LightingEffectsLib
{
    public interface ILivePreview
    {
        Array GetCurrentFrame(Device device);
        List<FramePixel> GetFrame(Device device);
    }
}
