using System;

namespace Contract.Common
{
    /// <summary>
    /// A feature of the older Feature.Basic API, which carries its name and id itself.
    /// </summary>
    public interface IBasicFeature
    {
        string Name { get; }
        Guid Id { get; }
        IDevice Device { get; set; }
        uint Flags { get; set; }
    }
}
