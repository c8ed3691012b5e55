/*
 * Describes a DPI feature as X and Y values plus an Independent flag.
 */
using Contract.Common;

namespace Feature.Basic.DPI
{
    public interface IBasicDPI : IBasicFeature
    {
        uint X { get; set; }
        uint Y { get; set; }
        bool Independent { get; set; }
    }
}
