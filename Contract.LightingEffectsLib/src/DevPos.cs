/*
 * Holds a device's placement as serializable data: integer X, Y and Z coordinates plus an angle
 * and two unsigned alignment offsets, with a Clone that goes through the shared Copy helper.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class DevPos : ICloneable
    {
        [DataMember(Order = 1)]
        public int X { get; set; }

        [DataMember(Order = 2)]
        public int Y { get; set; }

        [DataMember(Order = 3)]
        public int Z { get; set; }

        [DataMember(Order = 4)]
        [DefaultValue(0)]
        public uint Angle { get; set; }

        [DataMember(Order = 5)]
        [DefaultValue(0)]
        public ulong AlignmentOffsetX { get; set; }

        [DataMember(Order = 6)]
        [DefaultValue(0)]
        public ulong AlignmentOffsetY { get; set; }


        /// <summary>
        /// Only the coordinates are set here. Angle and both offsets keep the type default of 0,
        /// which matches their DefaultValue metadata.
        /// </summary>
        public DevPos()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        public DevPos Clone()
        {
            return this.Copy();
        }
    }
}
