/*
 * Pairs a Device with the FramePixel list shown for it; neither property is initialized, so both
 * start null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class PreviewFrame
    {
        [DataMember(Order = 1)]
        public Device Device { get; set; }
        [DataMember(Order = 2)]
        public List<FramePixel> Pixels { get; set; }
    }
}
