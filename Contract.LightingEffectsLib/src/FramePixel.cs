/*
 * Pairs a row and column with an RzColor as one pixel of a frame; PreviewFrame holds lists of
 * these and ILivePreview.GetFrame returns them per device.
 */
using System;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class FramePixel : ICloneable
    {
        [DataMember(Order = 1)]
        public int Row { get; set; }
        [DataMember(Order = 2)]
        public int Col { get; set; }
        [DataMember(Order = 3)]
        public RzColor Color { get; set; }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public FramePixel Clone()
        {
            return this.Copy();
        }
    }
}
