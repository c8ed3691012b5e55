/*
 * Adds a settable integer Id to the generic feature resolver contract.
 */
using Contract.Common;

namespace Common.Internal
{
    public interface IDeviceFeatureResolver<TFeature> : IFeatureResolver<TFeature> where TFeature : IFeature
    {
        int Id { get; set; }
    }
}
