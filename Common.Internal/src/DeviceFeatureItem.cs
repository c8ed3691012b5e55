/*
 * Pairs a device with its feature list and the currently active feature. The constructor fills all
 * three, so none of them starts null, and the new() constraint is what lets it build a default
 * Active.
 */
using System.Collections.Generic;
using Contract.Common;

namespace Common.Internal
{
    public class DeviceFeatureItem<TFeature> where TFeature : IFeature, new()
    {
        public DeviceFeatureItem()
        {
            Device = new Device();
            Items = new List<TFeature>();
            Active = new TFeature();
        }

        public Device Device { get; set; }
        public List<TFeature> Items { get; set; }
        public TFeature Active { get; set; }
    }
}
