/*
 * Serializable row and column pair naming one cell of a device, which EffectRegion groups per
 * device; both start at 0, and Clone goes through the shared Copy helper.
 */
using System;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class DeviceCell : ICloneable
    {
        [DataMember(Order = 1)]
        public int Row { get; set; }

        [DataMember(Order = 2)]
        public int Col { get; set; }

        public DeviceCell()
        {
            Row = 0;
            Col = 0;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public DeviceCell Clone()
        {
            return this.Copy();
        }

    }
}
