/*
 * Holds one layer of an effect: a group id, an effect name, a layer name, visibility, an alpha and
 * an ordered list of regions appended through AddRegion. New layers start visible with alpha 100
 * and no regions. The string fields start null, so ToString, which returns only Effect, gives null
 * until Effect is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class EffectLayer : ICloneable
    {
        public EffectLayer()
        {
            Regions = new List<EffectRegion>();
            Visible = true;
            Alpha = 100;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public EffectLayer Clone()
        {
            return this.Copy();
        }

        [DataMember(Order = 1)]
        public string GroupId { get; set; }

        [DataMember(Order = 2)]
        public string Effect { get; set; }

        [DataMember(Order = 3)]
        public List<EffectRegion> Regions { get; set; }

        [DataMember(Order = 4)]
        public bool Visible { get; set; }

        [DataMember(Order = 5)]
        public int Alpha { get; set; }

        [DataMember(Order = 6)]
        public string Name { get; set; }

        public void AddRegion(EffectRegion region)
        {
            Regions.Add(region);
        }

        public override string ToString()
        {
            return Effect;
        }
    }
}
