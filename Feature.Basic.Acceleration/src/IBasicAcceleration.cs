/*
 * Adds a readable and writable unsigned acceleration value to the base feature.
 */
using Contract.Common;

namespace Feature.Basic.Acceleration
{
    public interface IBasicAcceleration: IBasicFeature
    {
        uint Value { get; set; }
    }
}
