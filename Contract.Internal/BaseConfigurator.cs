using System;
using System.Collections.Generic;
using System.Linq;
using Contract.Common;

namespace Contract.Internal
{
    /// <summary>
    /// A configurator of the Feature.Basic API: it serves one device and the feature ids in Features.
    /// </summary>
    public abstract class BaseConfigurator
    {
        protected BaseConfigurator()
        {
            Features = new List<Guid>();
        }

        public IDevice Device { get; set; }

        public List<Guid> Features { get; set; }

        public bool HasFeature(IBasicFeature feature)
        {
            return feature != null && Features.Any(f => f.Equals(feature.Id));
        }
    }
}
